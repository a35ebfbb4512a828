/* Stand-in for the camera driver and the cameras: the feature table of a camera (GenICam node
 * names), the _SetCam* / _ExecuteCam* calls, the _Nd_* node calls and the user sets. Both cameras
 * share this table; each camera holds its own values. */
#include <string.h>
#include "stub.h"

/* ---- Enum entries (the public enums' names and numbers) ------------------------------------ */
#define END {NULL, 0}
static const sb_entry_t e_off_on[] = {{"Off", 0}, {"On", 1}, END};
static const sb_entry_t e_image_format[] = {{"Format0", 0}, {"Format1", 1}, {"Format2", 2}, END};
static const sb_entry_t e_pixel_format[] = {
    {"Mono8", 0x1080001}, {"Mono10", 0x1100003}, {"Mono12", 0x1100005}, {"Mono16", 0x1100007},
    {"BayerGR8", 0x1080008}, {"BayerRG8", 0x1080009}, {"BayerGB8", 0x108000A},
    {"BayerBG8", 0x108000B}, {"BayerGR10", 0x110000C}, {"BayerRG10", 0x110000D},
    {"BayerGB10", 0x110000E}, {"BayerBG10", 0x110000F}, {"BayerGR12", 0x1100010},
    {"BayerRG12", 0x1100011}, {"BayerGB12", 0x1100012}, {"BayerBG12", 0x1100013},
    {"RGB8", 0x2180014}, {"BGR8", 0x2180015}, {"BGR10", 0x2300019}, {"BGR12", 0x230001B},
    {"YUV411_8", 0x20C001E}, {"YUV422_8", 0x210001F}, {"YUV8", 0x2180020}, END};
static const sb_entry_t e_test_pattern[] = {
    {"Off", 0}, {"Black", 1}, {"White", 2}, {"GreyA", 3}, {"GreyB", 4}, {"HorizontalRamp", 5},
    {"GreyScale", 6}, {"ColorBar", 7}, {"VerticalRamp", 8}, END};
static const sb_entry_t e_frame_rate_ctrl[] = {{"NoSpecify", 0}, {"Manual", 1}, END};
static const sb_entry_t e_trigger_sequence[] = {
    {"Sequence0", 0}, {"Sequence1", 1}, {"Sequence6", 6}, END};
static const sb_entry_t e_trigger_source[] = {
    {"Line0", 0}, {"Line1", 1}, {"Line2", 2}, {"Software", 0x40}, END};
static const sb_entry_t e_trigger_activation[] = {{"FallingEdge", 0}, {"RisingEdge", 1}, END};
static const sb_entry_t e_exposure_ctrl[] = {{"NoSpecify", 0}, {"Manual", 1}, {"Auto", 2}, END};
static const sb_entry_t e_line[] = {{"Line0", 0}, {"Line1", 1}, {"Line2", 2}, END};
static const sb_entry_t e_line_source[] = {
    {"Off", 0}, {"VD", 0x11}, {"UserOutput", 0x20}, {"Timer0Active", 0x40},
    {"AcquisitionActive", 0x63}, {"FrameTriggerWait", 0x6A}, {"FrameActive", 0x6B},
    {"FrameTransferActive", 0x73}, {"ExposureActive", 0x7B}, END};
static const sb_entry_t e_timer_source[] = {
    {"Off", 0}, {"Line0Active", 0x20}, {"FrameTrigger", 0x68}, {"ExposureStart", 0x7C},
    {"ExposureEnd", 0x7D}, END};
static const sb_entry_t e_gain_auto[] = {{"Off", 1}, {"Auto", 2}, END};
static const sb_entry_t e_balance_ratio[] = {{"Red", 1}, {"Blue", 2}, END};
static const sb_entry_t e_balance_auto[] = {{"Off", 1}, {"Continuous", 2}, {"Once", 3}, END};
static const sb_entry_t e_ccm[] = {
    {"RG", 0}, {"RB", 1}, {"GR", 2}, {"GB", 3}, {"BR", 4}, {"BG", 5}, END};
static const sb_entry_t e_user_set[] = {
    {"Default", 0}, {"UserSet1", 1}, {"UserSet2", 2}, {"UserSet3", 3}, {"UserSet4", 4},
    {"UserSet5", 5}, {"UserSet6", 6}, {"UserSet7", 7}, {"UserSet8", 8}, {"UserSet9", 9},
    {"UserSet10", 10}, {"UserSet11", 11}, {"UserSet12", 12}, {"UserSet13", 13},
    {"UserSet14", 14}, {"UserSet15", 15}, END};
static const sb_entry_t e_frame_sync[] = {{"Off", 0}, {"Bus", 1}, END};

/* ---- The feature table -----------------------------------------------------------------------
 * name, type, min, max, default, entries, selector (.sel), flags. Times in microseconds.
 * A feature with a selector holds one value per selector entry (Int selector: per value). */
#define LOCK FL_LOCKED_WHILE_STREAMING
#define NOSET FL_NOT_IN_USER_SET
const sb_feature_t sb_features[F_COUNT] = {
    [F_WIDTH]         = {"Width", T_INT, 1, 640, 640, .flags = LOCK},     /* Width + OffsetX <= 640 */
    [F_HEIGHT]        = {"Height", T_INT, 1, 480, 480, .flags = LOCK},    /* Height + OffsetY <= 480 */
    [F_OFFSET_X]      = {"OffsetX", T_INT, 0, 639, 0, .flags = LOCK},
    [F_OFFSET_Y]      = {"OffsetY", T_INT, 0, 479, 0, .flags = LOCK},
    [F_IMAGE_FORMAT_SELECTOR] = {"ImageFormatSelector", T_ENUM, 0, 0, 0, e_image_format},
    [F_BINNING_H]     = {"BinningHorizontal", T_INT, 1, 4, 1},
    [F_BINNING_V]     = {"BinningVertical", T_INT, 1, 4, 1},
    [F_DECIMATION_H]  = {"DecimationHorizontal", T_INT, 1, 4, 1},
    [F_DECIMATION_V]  = {"DecimationVertical", T_INT, 1, 4, 1},
    [F_REVERSE_X]     = {"ReverseX", T_BOOL, 0, 1, 0},
    [F_REVERSE_Y]     = {"ReverseY", T_BOOL, 0, 1, 0},
    [F_PIXEL_FORMAT]  = {"PixelFormat", T_ENUM, 0, 0, 0x1080001, e_pixel_format, .flags = LOCK},
    [F_TEST_PATTERN]  = {"TestPattern", T_ENUM, 0, 0, 0, e_test_pattern},
    [F_ACQ_FRAME_COUNT] = {"AcquisitionFrameCount", T_INT, 1, 128, 1},
    [F_ACQ_FRAME_RATE_CONTROL] = {"AcquisitionFrameRateControl", T_ENUM, 0, 0, 0, e_frame_rate_ctrl},
    [F_ACQ_FRAME_RATE] = {"AcquisitionFrameRate", T_FLOAT, 1, 1000, 30},  /* frames per second */
    [F_IMAGE_BUFFER_MODE] = {"ImageBufferMode", T_ENUM, 0, 0, 0, e_off_on},
    [F_IMAGE_BUFFER_READ] = {"ImageBufferRead", T_COMMAND},
    [F_TRIGGER_MODE]  = {"TriggerMode", T_ENUM, 0, 0, 0, e_off_on},
    [F_TRIGGER_SEQUENCE] = {"TriggerSequence", T_ENUM, 0, 0, 0, e_trigger_sequence},
    [F_TRIGGER_SOURCE] = {"TriggerSource", T_ENUM, 0, 0, 0x40, e_trigger_source},
    [F_TRIGGER_ADDITIONAL_PARAMETER] = {"TriggerAdditionalParameter", T_INT, 1, 255, 1},
    [F_TRIGGER_DELAY] = {"TriggerDelay", T_FLOAT, 0, 4000000, 0},
    [F_TRIGGER_ACTIVATION] = {"TriggerActivation", T_ENUM, 0, 0, 1, e_trigger_activation},
    [F_TRIGGER_SOFTWARE] = {"TriggerSoftware", T_COMMAND},
    [F_EXPOSURE_TIME_CONTROL] = {"ExposureTimeControl", T_ENUM, 0, 0, 1, e_exposure_ctrl},
    [F_EXPOSURE_TIME] = {"ExposureTime", T_FLOAT, 10, 2000000, 10000},
    [F_LINE_MODE_ALL] = {"LineModeAll", T_INT, 0, 7, 0},          /* bit n: LineN is an output */
    [F_LINE_INVERTER_ALL] = {"LineInverterAll", T_INT, 0, 7, 0},  /* bit n: LineN inverted */
    [F_USER_OUTPUT_VALUE_ALL] = {"UserOutputValueAll", T_INT, 0, 7, 0},
    [F_LINE_SELECTOR] = {"LineSelector", T_ENUM, 0, 0, 0, e_line},
    [F_LINE_SOURCE]   = {"LineSource", T_ENUM, 0, 0, 0, e_line_source, .sel = F_LINE_SELECTOR},
    [F_TIMER_DURATION] = {"TimerDuration", T_FLOAT, 0, 10000000, 0},
    [F_TIMER_DELAY]   = {"TimerDelay", T_FLOAT, 0, 10000000, 0},
    [F_TIMER_TRIGGER_SOURCE] = {"TimerTriggerSource", T_ENUM, 0, 0, 0, e_timer_source},
    [F_GAIN]          = {"Gain", T_FLOAT, 0, 24, 0},               /* dB */
    [F_GAIN_AUTO]     = {"GainAuto", T_ENUM, 0, 0, 1, e_gain_auto},
    [F_BLACK_LEVEL]   = {"BlackLevel", T_FLOAT, 0, 255, 0},
    [F_GAMMA]         = {"Gamma", T_FLOAT, 0.1, 4, 1},
    [F_BALANCE_RATIO_SELECTOR] = {"BalanceRatioSelector", T_ENUM, 0, 0, 1, e_balance_ratio},
    [F_BALANCE_RATIO] = {"BalanceRatio", T_FLOAT, 0.25, 4, 1, .sel = F_BALANCE_RATIO_SELECTOR},
    [F_BALANCE_WHITE_AUTO] = {"BalanceWhiteAuto", T_ENUM, 0, 0, 1, e_balance_auto},
    [F_HUE]           = {"Hue", T_FLOAT, -180, 180, 0},            /* degrees */
    [F_SATURATION]    = {"Saturation", T_FLOAT, 0, 200, 100},      /* percent */
    [F_SHARPNESS]     = {"Sharpness", T_INT, 0, 15, 0},
    [F_CCM_SELECTOR]  = {"ColorTransformationValueSelector", T_ENUM, 0, 0, 0, e_ccm},
    [F_CCM_VALUE]     = {"ColorTransformationValue", T_FLOAT, -2, 2, 0, .sel = F_CCM_SELECTOR},
    [F_LUT_ENABLE]    = {"LUTEnable", T_BOOL, 0, 1, 0},
    [F_LUT_INDEX]     = {"LUTIndex", T_INT, 0, 255, 0},
    [F_LUT_VALUE]     = {"LUTValue", T_INT, 0, 255, 0, .sel = F_LUT_INDEX},  /* default: = index */
    [F_USER_SET_SELECTOR] = {"UserSetSelector", T_ENUM, 0, 0, 0, e_user_set, .flags = NOSET},
    [F_USER_SET_LOAD] = {"UserSetLoad", T_COMMAND, .sel = F_USER_SET_SELECTOR},
    [F_USER_SET_SAVE] = {"UserSetSave", T_COMMAND, .sel = F_USER_SET_SELECTOR},
    [F_USER_SET_QUICK_SAVE] = {"UserSetQuickSave", T_COMMAND, .sel = F_USER_SET_SELECTOR},
    [F_USER_SET_SAVE_AND_SET_DEFAULT] = {"UserSetSaveAndSetDefault", T_COMMAND,
                                         .sel = F_USER_SET_SELECTOR},
    [F_USER_SET_DEFAULT] = {"UserSetDefault", T_ENUM, 0, 0, 0, e_user_set, .flags = NOSET},
    [F_SEQ_ENABLE]    = {"SequentialShutterEnable", T_BOOL, 0, 1, 0},
    [F_SEQ_TERMINATE_AT] = {"SequentialShutterTerminateAt", T_INT, 1, 16, 16},
    [F_SEQ_INDEX]     = {"SequentialShutterIndex", T_INT, 1, 16, 1},
    [F_SEQ_ENTRY]     = {"SequentialShutterEntry", T_INT, 1, 15, 1, .sel = F_SEQ_INDEX},
    [F_CHUNK_MODE_ACTIVE] = {"ChunkModeActive", T_BOOL, 0, 1, 0},
    [F_ANTI_GLITCH]   = {"AntiGlitch", T_FLOAT, 0, 1000, 0},
    [F_ANTI_CHATTERING] = {"AntiChattering", T_FLOAT, 0, 100000, 0},
    [F_FRAME_SYNCHRONIZATION] = {"FrameSynchronization", T_ENUM, 0, 0, 0, e_frame_sync},
    [F_DPC_ENABLE]    = {"DPCEnable", T_BOOL, 0, 1, 0},
    [F_DPC_NUMBER]    = {"DPCNumber", T_INT, 0, 64, 0},
    [F_DPC_INDEX]     = {"DPCIndex", T_INT, 0, 63, 0},
    [F_DPC_POSITION_X] = {"DPCPositionX", T_INT, 0, 639, 0, .sel = F_DPC_INDEX},
    [F_DPC_POSITION_Y] = {"DPCPositionY", T_INT, 0, 479, 0, .sel = F_DPC_INDEX},
    /* The user-defined name (what _Sys_GetCameraInformation reports, 63 chars at most). It is kept
     * outside the value table: user sets neither store nor restore it. */
    [F_DEVICE_USER_ID] = {"DeviceUserID", T_STRING},
};

/* ---- Value slots ----------------------------------------------------------------------------- */
static int off[F_COUNT], nslots[F_COUNT];

static int entry_pos(const sb_entry_t *e, double v)
{
    for (int i = 0; e && e[i].name; i++)
        if ((double)e[i].value == v) return i;
    return -1;
}

static void layout(void)
{
    static int done;
    if (done) return;
    done = 1;
    int n = 0;
    for (int f = 0; f < F_COUNT; f++) {
        const sb_feature_t *d = &sb_features[f];
        int k = 1;
        if (d->type == T_STRING || d->type == T_COMMAND) k = 0;
        else if (d->sel) {
            const sb_feature_t *s = &sb_features[d->sel];
            if (s->type == T_ENUM) for (k = 0; s->entries[k].name; k++) {}
            else k = (int)(s->max - s->min) + 1;
        }
        off[f] = n;
        nslots[f] = k;
        n += k;
    }
    if (n > NVALS) __builtin_trap();  /* NVALS too small for the table */
}

static int slot_of(const sb_cam_t *c, int f)  /* the value slot the current selector picks */
{
    const sb_feature_t *d = &sb_features[f];
    if (!d->sel) return off[f];
    const sb_feature_t *s = &sb_features[d->sel];
    double v = c->cur[off[d->sel]];
    return off[f] + (s->type == T_ENUM ? entry_pos(s->entries, v) : (int)(v - s->min));
}

double sb_get(const sb_cam_t *c, int f) { return c->cur[slot_of(c, f)]; }

uint32_t sb_bits_per_pixel(uint32_t pixel_format) { return (pixel_format >> 16) & 0xFF; }

uint32_t sb_max_payload(void)
{
    uint32_t bpp = 0;
    for (int i = 0; e_pixel_format[i].name; i++)
        if (sb_bits_per_pixel((uint32_t)e_pixel_format[i].value) > bpp)
            bpp = sb_bits_per_pixel((uint32_t)e_pixel_format[i].value);
    return SENSOR_W * SENSOR_H * bpp / 8;
}

void sb_features_reset(sb_cam_t *c)
{
    layout();
    for (int f = 0; f < F_COUNT; f++)
        for (int k = 0; k < nslots[f]; k++)
            c->cur[off[f] + k] = f == F_LUT_VALUE ? k : sb_features[f].def;
    memcpy(c->set[0], c->cur, sizeof c->cur);
    memset(c->set_saved, 0, sizeof c->set_saved);
    c->set_saved[0] = 1;
}

/* Copies a set into the current values, keeping the features that are not in user sets. */
static void load_set(sb_cam_t *c, int n)
{
    double keep[F_COUNT];
    for (int f = 0; f < F_COUNT; f++)
        if (nslots[f] && (sb_features[f].flags & NOSET)) keep[f] = c->cur[off[f]];
    memcpy(c->cur, c->set[n], sizeof c->cur);
    for (int f = 0; f < F_COUNT; f++)
        if (nslots[f] && (sb_features[f].flags & NOSET)) c->cur[off[f]] = keep[f];
}

void sb_features_open(sb_cam_t *c)
{
    int d = (int)c->cur[off[F_USER_SET_DEFAULT]];
    load_set(c, c->set_saved[d] ? d : 0);
}

/* ---- Writes (sb_lock held, camera checked) ---------------------------------------------------- */
static int streaming(const sb_cam_t *c) { return c->strm && c->strm->started; }

static int in_range(const sb_feature_t *d, double v)
{
    switch (d->type) {
    case T_INT: return v >= d->min && v <= d->max && v == (double)(int64_t)v;
    case T_FLOAT: return v >= d->min && v <= d->max;
    case T_BOOL: return v == 0 || v == 1;
    case T_ENUM: return entry_pos(d->entries, v) >= 0;
    }
    return 0;
}

static int roi_ok(double w, double h, double ox, double oy)
{
    return w + ox <= SENSOR_W && h + oy <= SENSOR_H;
}

static int32_t write_value(sb_cam_t *c, int f, double v)
{
    const sb_feature_t *d = &sb_features[f];
    if ((d->flags & LOCK) && streaming(c)) return ST_NOT_WRITABLE;
    if (!in_range(d, v)) return ST_INVALID_PARAMETER_FROM_CAM;
    double r[4] = {sb_get(c, F_WIDTH), sb_get(c, F_HEIGHT), sb_get(c, F_OFFSET_X),
                   sb_get(c, F_OFFSET_Y)};
    if (f <= F_OFFSET_Y) {
        r[f] = v;
        if (!roi_ok(r[0], r[1], r[2], r[3])) return ST_INVALID_PARAMETER_FROM_CAM;
    }
    if (f == F_USER_SET_DEFAULT && !c->set_saved[(int)v]) return ST_INVALID_PARAMETER_FROM_CAM;
    c->cur[slot_of(c, f)] = v;
    pthread_cond_broadcast(&sb_cond);  /* frame threads read trigger mode, rate ... */
    return ST_SUCCESS;
}

static int32_t run_command(sb_cam_t *c, int f)
{
    sb_stream_t *s = c->strm;
    int n = (int)sb_get(c, F_USER_SET_SELECTOR);
    switch (f) {
    case F_TRIGGER_SOFTWARE:
        if (s && s->started && s->mode != ACQ_IMAGE_BUFFER_READ && sb_get(c, F_TRIGGER_MODE) == 1 &&
            sb_get(c, F_TRIGGER_SOURCE) == 0x40) {
            s->triggers++;
            pthread_cond_broadcast(&sb_cond);
        }
        return ST_SUCCESS;
    case F_IMAGE_BUFFER_READ:
        if (sb_get(c, F_IMAGE_BUFFER_MODE) != 1) return ST_NOT_READY;
        if (s && s->started && s->mode == ACQ_IMAGE_BUFFER_READ) {
            s->reads++;
            pthread_cond_broadcast(&sb_cond);
        }
        return ST_SUCCESS;
    case F_USER_SET_LOAD:
        if (streaming(c)) return ST_NOT_WRITABLE;
        if (!c->set_saved[n]) return ST_INVALID_PARAMETER_FROM_CAM;
        load_set(c, n);
        pthread_cond_broadcast(&sb_cond);
        return ST_SUCCESS;
    case F_USER_SET_SAVE:
    case F_USER_SET_QUICK_SAVE:
    case F_USER_SET_SAVE_AND_SET_DEFAULT:
        if (n == 0) return ST_INVALID_PARAMETER_FROM_CAM;  /* Default holds the factory values */
        memcpy(c->set[n], c->cur, sizeof c->cur);
        c->set_saved[n] = 1;
        if (f == F_USER_SET_SAVE_AND_SET_DEFAULT) c->cur[off[F_USER_SET_DEFAULT]] = n;
        return ST_SUCCESS;
    }
    return ST_INVALID_PARAMETER;
}

/* ---- _SetCam* / _ExecuteCam* ------------------------------------------------------------------ */
/* Sets the selector (when the call takes one) and then writes the value or runs the command. A
 * selector that is not one of its entries is InvalidParameter; the selector is left as it was
 * when the write fails. */
static int32_t control(uint64_t hCam, int f, int has_sel, double sel, double v)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    int sf = sb_features[f].sel;
    if (!st && has_sel && !in_range(&sb_features[sf], sel)) st = ST_INVALID_PARAMETER;
    if (!st && c->access == 0) st = ST_ACCESS_DENIED;
    if (!st) {
        double old = has_sel ? c->cur[off[sf]] : 0;
        if (has_sel) c->cur[off[sf]] = sel;
        st = sb_features[f].type == T_COMMAND ? run_command(c, f) : write_value(c, f, v);
        if (st && has_sel) c->cur[off[sf]] = old;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

#define SET_U32(fn, F) API int32_t fn(uint64_t h, uint32_t v) { return control(h, F, 0, 0, v); }
#define SET_DBL(fn, F) API int32_t fn(uint64_t h, double v) { return control(h, F, 0, 0, v); }
#define SET_BOOL(fn, F) API int32_t fn(uint64_t h, uint8_t v) { return control(h, F, 0, 0, v ? 1 : 0); }
#define SET_SEL(fn, F, T) \
    API int32_t fn(uint64_t h, uint32_t s, T v) { return control(h, F, 1, s, v); }
#define EXEC(fn, F) API int32_t fn(uint64_t h) { return control(h, F, 0, 0, 0); }
#define EXEC_SET(fn, F) API int32_t fn(uint64_t h, uint32_t s) \
    { return s > 15 ? user_set_bad(h) : control(h, F, 1, s, 0); }

/* A user set selector above 15: InvalidParameter once the camera handle is good. */
static int32_t user_set_bad(uint64_t h)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(h, &c);
    pthread_mutex_unlock(&sb_lock);
    return st ? st : ST_INVALID_PARAMETER;
}

SET_U32(_SetCamImageFormatSelector, F_IMAGE_FORMAT_SELECTOR)
SET_U32(_SetCamWidth, F_WIDTH)
SET_U32(_SetCamHeight, F_HEIGHT)
SET_U32(_SetCamOffsetX, F_OFFSET_X)
SET_U32(_SetCamOffsetY, F_OFFSET_Y)
SET_U32(_SetCamBinningHorizontal, F_BINNING_H)
SET_U32(_SetCamBinningVertical, F_BINNING_V)
SET_U32(_SetCamDecimationHorizontal, F_DECIMATION_H)
SET_U32(_SetCamDecimationVertical, F_DECIMATION_V)
SET_BOOL(_SetCamReverseX, F_REVERSE_X)
SET_BOOL(_SetCamReverseY, F_REVERSE_Y)
SET_U32(_SetCamPixelFormat, F_PIXEL_FORMAT)
SET_U32(_SetCamTestPattern, F_TEST_PATTERN)
SET_U32(_SetCamAcquisitionFrameCount, F_ACQ_FRAME_COUNT)
SET_U32(_SetCamAcquisitionFrameRateControl, F_ACQ_FRAME_RATE_CONTROL)
SET_DBL(_SetCamAcquisitionFrameRate, F_ACQ_FRAME_RATE)
SET_U32(_SetCamImageBufferMode, F_IMAGE_BUFFER_MODE)
EXEC(_ExecuteCamImageBufferRead, F_IMAGE_BUFFER_READ)
SET_BOOL(_SetCamTriggerMode, F_TRIGGER_MODE)
SET_U32(_SetCamTriggerSequence, F_TRIGGER_SEQUENCE)
SET_U32(_SetCamTriggerSource, F_TRIGGER_SOURCE)
SET_U32(_SetCamTriggerAdditionalParameter, F_TRIGGER_ADDITIONAL_PARAMETER)
SET_DBL(_SetCamTriggerDelay, F_TRIGGER_DELAY)
EXEC(_ExecuteCamSoftwareTrigger, F_TRIGGER_SOFTWARE)
SET_U32(_SetCamTriggerActivation, F_TRIGGER_ACTIVATION)
SET_U32(_SetCamExposureTimeControl, F_EXPOSURE_TIME_CONTROL)
SET_DBL(_SetCamExposureTime, F_EXPOSURE_TIME)
SET_U32(_SetCamLineModeAll, F_LINE_MODE_ALL)
SET_U32(_SetCamLineInverterAll, F_LINE_INVERTER_ALL)
SET_U32(_SetCamUserOutputValueAll, F_USER_OUTPUT_VALUE_ALL)
SET_SEL(_SetCamLineSource, F_LINE_SOURCE, uint32_t)
SET_DBL(_SetCamTimerDuration, F_TIMER_DURATION)
SET_DBL(_SetCamTimerDelay, F_TIMER_DELAY)
SET_U32(_SetCamTimerTriggerSource, F_TIMER_TRIGGER_SOURCE)
SET_DBL(_SetCamGain, F_GAIN)
SET_U32(_SetCamGainAuto, F_GAIN_AUTO)
SET_DBL(_SetCamBlackLevel, F_BLACK_LEVEL)
SET_DBL(_SetCamGamma, F_GAMMA)
SET_SEL(_SetCamBalanceRatio, F_BALANCE_RATIO, double)
SET_U32(_SetCamBalanceWhiteAuto, F_BALANCE_WHITE_AUTO)
SET_DBL(_SetCamHue, F_HUE)
SET_DBL(_SetCamSaturation, F_SATURATION)
SET_U32(_SetCamSharpness, F_SHARPNESS)
SET_SEL(_SetCamColorCorrectionMatrix, F_CCM_VALUE, double)
SET_BOOL(_SetCamLutEnable, F_LUT_ENABLE)
SET_SEL(_SetCamLutValue, F_LUT_VALUE, uint32_t)
EXEC_SET(_ExecuteCamUserSetLoad, F_USER_SET_LOAD)
EXEC_SET(_ExecuteCamUserSetSave, F_USER_SET_SAVE)
EXEC_SET(_ExecuteCamUserSetQuickSave, F_USER_SET_QUICK_SAVE)
EXEC_SET(_ExecuteCamUserSetSaveAndSetDefault, F_USER_SET_SAVE_AND_SET_DEFAULT)
SET_BOOL(_SetCamSequentialShutterEnable, F_SEQ_ENABLE)
SET_U32(_SetCamSequentialShutterTerminateAt, F_SEQ_TERMINATE_AT)
SET_SEL(_SetCamSequentialShutterEntry, F_SEQ_ENTRY, uint32_t)
SET_BOOL(_SetCamChunkModeActive, F_CHUNK_MODE_ACTIVE)
SET_DBL(_SetCamAntiGlitch, F_ANTI_GLITCH)
SET_DBL(_SetCamAntiChattering, F_ANTI_CHATTERING)
SET_U32(_SetCamFrameSynchronization, F_FRAME_SYNCHRONIZATION)
SET_BOOL(_SetCamDpcEnable, F_DPC_ENABLE)
SET_U32(_SetCamDpcNumber, F_DPC_NUMBER)

API int32_t _SetCamUserSetDefault(uint64_t h, uint32_t s)
{
    return s > 15 ? user_set_bad(h) : control(h, F_USER_SET_DEFAULT, 0, 0, s);
}

/* Width, Height, OffsetX and OffsetY together: all four are written or none. */
API int32_t _SetCamRoi(uint64_t hCam, uint32_t w, uint32_t h, uint32_t ox, uint32_t oy)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    double v[4] = {w, h, ox, oy};
    if (!st && c->access == 0) st = ST_ACCESS_DENIED;
    if (!st && streaming(c)) st = ST_NOT_WRITABLE;
    for (int f = 0; !st && f < 4; f++)
        if (!in_range(&sb_features[f], v[f])) st = ST_INVALID_PARAMETER_FROM_CAM;
    if (!st && !roi_ok(v[0], v[1], v[2], v[3])) st = ST_INVALID_PARAMETER_FROM_CAM;
    for (int f = 0; !st && f < 4; f++) c->cur[off[f]] = v[f];
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* One defect pixel: DPCIndex selects it (bad index: InvalidParameter), X and Y written together. */
API int32_t _SetCamDpcPosition(uint64_t hCam, uint32_t index, uint32_t x, uint32_t y)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st && !in_range(&sb_features[F_DPC_INDEX], index)) st = ST_INVALID_PARAMETER;
    if (!st && c->access == 0) st = ST_ACCESS_DENIED;
    if (!st && (!in_range(&sb_features[F_DPC_POSITION_X], x) ||
                !in_range(&sb_features[F_DPC_POSITION_Y], y)))
        st = ST_INVALID_PARAMETER_FROM_CAM;
    if (!st) {
        c->cur[off[F_DPC_INDEX]] = index;
        c->cur[slot_of(c, F_DPC_POSITION_X)] = x;
        c->cur[slot_of(c, F_DPC_POSITION_Y)] = y;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

static int32_t set_user_name(sb_cam_t *c, const char *name)
{
    if (!name) return ST_INVALID_PARAMETER;
    if (c->access == 0) return ST_ACCESS_DENIED;
    if (strlen(name) > sizeof c->user_name - 1) return ST_INVALID_PARAMETER_FROM_CAM;
    strcpy(c->user_name, name);
    return ST_SUCCESS;
}

API int32_t _SetCamUserDefinedName(uint64_t hCam, const char *name)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st) st = set_user_name(c, name);
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* ---- _Nd_* ------------------------------------------------------------------------------------
 * A node handle is (camera handle << 16) | (feature id + 1): valid only with the camera handle
 * it was got with, for as long as that camera stays open. */
API int32_t _Nd_GetNode(uint64_t hCam, const char *name, uint64_t *hNode)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st && !c->genapi) st = ST_GENICAM_ERROR;
    if (!st && (!name || !hNode)) st = ST_INVALID_PARAMETER;
    if (!st) {
        int f = 0;
        while (f < F_COUNT && strcmp(sb_features[f].name, name)) f++;
        if (f == F_COUNT) st = ST_NOT_FOUND;
        else *hNode = (hCam << 16) | (uint64_t)(f + 1);
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* Checks camera, GenApi, node handle and node type; sb_lock held. */
static int32_t node(uint64_t hCam, uint64_t hNode, int type, sb_cam_t **c, int *f)
{
    int32_t st = sb_cam_get(hCam, c);
    if (st) return st;
    if (!(*c)->genapi) return ST_GENICAM_ERROR;
    uint64_t id = hNode & 0xFFFF;
    if ((hNode >> 16) != hCam || id < 1 || id > F_COUNT) return ST_INVALID_NODE_HANDLE;
    *f = (int)id - 1;
    if (sb_features[*f].type != type) return ST_INVALID_PARAMETER;
    return ST_SUCCESS;
}

static int32_t nd_write(uint64_t hCam, uint64_t hNode, int type, double v)
{
    sb_cam_t *c;
    int f;
    pthread_mutex_lock(&sb_lock);
    int32_t st = node(hCam, hNode, type, &c, &f);
    if (!st && c->access == 0) st = ST_ACCESS_DENIED;
    if (!st) st = type == T_COMMAND ? run_command(c, f) : write_value(c, f, v);
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Nd_SetIntValue(uint64_t hCam, uint64_t hNode, int64_t v, uint8_t verify)
{
    (void)verify;
    return nd_write(hCam, hNode, T_INT, (double)v);
}

API int32_t _Nd_SetFloatValue(uint64_t hCam, uint64_t hNode, double v, uint8_t verify)
{
    (void)verify;
    return nd_write(hCam, hNode, T_FLOAT, v);
}

API int32_t _Nd_SetBoolValue(uint64_t hCam, uint64_t hNode, uint8_t v, uint8_t verify)
{
    (void)verify;
    return nd_write(hCam, hNode, T_BOOL, v ? 1 : 0);
}

API int32_t _Nd_SetEnumIntValue(uint64_t hCam, uint64_t hNode, int64_t v, uint8_t verify)
{
    (void)verify;
    return nd_write(hCam, hNode, T_ENUM, (double)v);
}

API int32_t _Nd_CmdExecute(uint64_t hCam, uint64_t hNode, uint8_t verify)
{
    (void)verify;
    return nd_write(hCam, hNode, T_COMMAND, 0);
}

API int32_t _Nd_SetEnumStrValue(uint64_t hCam, uint64_t hNode, const char *name, uint8_t verify)
{
    sb_cam_t *c;
    int f;
    (void)verify;
    pthread_mutex_lock(&sb_lock);
    int32_t st = node(hCam, hNode, T_ENUM, &c, &f);
    if (!st && !name) st = ST_INVALID_PARAMETER;
    if (!st && c->access == 0) st = ST_ACCESS_DENIED;
    if (!st) {
        const sb_entry_t *e = sb_features[f].entries;
        while (e->name && strcmp(e->name, name)) e++;
        st = e->name ? write_value(c, f, (double)e->value) : ST_INVALID_PARAMETER_FROM_CAM;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Nd_SetStrValue(uint64_t hCam, uint64_t hNode, const char *value, uint8_t verify)
{
    sb_cam_t *c;
    int f;
    (void)verify;
    pthread_mutex_lock(&sb_lock);
    int32_t st = node(hCam, hNode, T_STRING, &c, &f);
    if (!st) st = set_user_name(c, value);  /* DeviceUserID is the only String node */
    pthread_mutex_unlock(&sb_lock);
    return st;
}
