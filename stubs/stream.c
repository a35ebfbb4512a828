/* Stand-in for the camera driver and the cameras: image streams. A started stream runs a frame
 * thread that makes test-pattern images at AcquisitionFrameRate (or one per software trigger /
 * image buffer read), puts each into the next buffer of the ring and hands it to the callbacks.
 *
 * Test patterns (X = OffsetX + x, Y = OffsetY + y on the sensor; max = largest sample value of the
 * format, 255 for 8-bit samples, 1023 for 10-bit, 4095 for 12-bit, 65535 for 16-bit):
 *   Off (0)            moving diagonal ramp: (X + Y + imageId) & max
 *   Black (1)          0
 *   White (2)          max
 *   GreyA (3)          (max + 1) / 4     (64 for 8-bit)
 *   GreyB (4)          (max + 1) / 2     (128 for 8-bit)
 *   HorizontalRamp (5) X & max
 *   GreyScale (6)      X * (max + 1) / 640   (one ramp over the sensor width)
 *   ColorBar (7)       8 bars of 80 sensor columns: white, yellow, cyan, green, magenta, red, blue,
 *                      black; RGB/BGR formats get those colours, the others the grey level
 *                      (7 - bar) * max / 7
 *   VerticalRamp (8)   Y & max
 * Sample layout: Mono and Bayer formats one sample per pixel; RGB8/BGR8/BGR10/BGR12 three
 * samples per pixel in the order of the name; samples wider than 8 bits are 16-bit little endian.
 * YUV formats carry the value as Y (8-bit) with U = V = 128: YUV422_8 is U Y V Y per 2 pixels,
 * YUV411_8 U Y Y V Y Y per 4 pixels, YUV8 U Y V per pixel. */
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "stub.h"

static __thread int in_frame_thread;

typedef struct {
    uint64_t timestamp;
    uint32_t pixelFormat, sizeX, sizeY, offsetX, offsetY, paddingX;
    uint64_t blockId;
    void *buffer;
    uint32_t size;
    uint64_t imageId;
    int32_t status;
} cam_image_info_t;

/* ---- Handles and lifetime --------------------------------------------------------------------- */
static sb_stream_t *find_stream(uint64_t h)
{
    for (int i = 0; i < sb_ncams; i++)
        if (h && sb_cams[i].strm && sb_cams[i].strm->handle == h) return sb_cams[i].strm;
    return NULL;
}

/* sb_lock held. *out is set whenever the handle is an open stream, even on a removed camera. */
static int32_t strm_get(uint64_t h, sb_stream_t **out)
{
    *out = NULL;
    if (!sb_initialized) return ST_NOT_INITIALIZE;
    sb_stream_t *s = find_stream(h);
    if (!s) return ST_INVALID_STREAM_HANDLE;
    *out = s;
    return s->cam->removed ? ST_CAMERA_NOT_RESPONDING : ST_SUCCESS;
}

void sb_cb_sync(pthread_mutex_t *cb)
{
    pthread_mutex_lock(cb);
    pthread_mutex_unlock(cb);
}

void sb_stream_close_locked(sb_stream_t *s)
{
    s->closed = 1;
    s->started = 0;
    if (s->cam->strm == s) s->cam->strm = NULL;
    pthread_cond_broadcast(&sb_cond);
}

void sb_stream_unref_locked(sb_stream_t *s)
{
    if (--s->refs) return;
    for (uint32_t i = 0; i < s->nbuf; i++) free(s->buf[i]);
    free(s->buf);
    free(s->locked);
    pthread_mutex_destroy(&s->cb);
    free(s);
}

int sb_stream_alive(const sb_stream_t *s, uint32_t gen)
{
    return sb_initialized && !s->closed && s->started && s->gen == gen && !s->cam->removed;
}

void sb_wait_threads(void)
{
    pthread_mutex_lock(&sb_lock);
    while (sb_threads > in_frame_thread) pthread_cond_wait(&sb_cond, &sb_lock);
    pthread_mutex_unlock(&sb_lock);
}

/* ---- Images ------------------------------------------------------------------------------------ */
enum { L_MONO, L_RGB, L_BGR, L_YUV411, L_YUV422, L_YUV444 };

static void format_layout(uint32_t pf, int *layout, int *depth)
{
    uint32_t id = pf & 0xFFFF;
    *layout = L_MONO;
    *depth = 8;
    if (id == 0x03) *depth = 10;
    else if (id == 0x05) *depth = 12;
    else if (id == 0x07) *depth = 16;
    else if (id >= 0x0C && id <= 0x0F) *depth = 10;
    else if (id >= 0x10 && id <= 0x13) *depth = 12;
    else if (id == 0x14) *layout = L_RGB;
    else if (id == 0x15) *layout = L_BGR;
    else if (id == 0x19) { *layout = L_BGR; *depth = 10; }
    else if (id == 0x1B) { *layout = L_BGR; *depth = 12; }
    else if (id == 0x1E) *layout = L_YUV411;
    else if (id == 0x1F) *layout = L_YUV422;
    else if (id == 0x20) *layout = L_YUV444;
}

/* Returns the grey value of a pixel and its colour in rgb[]. */
static uint32_t pattern(uint32_t pat, uint32_t X, uint32_t Y, uint32_t max, uint64_t frame,
                        uint32_t rgb[3])
{
    uint32_t v;
    switch (pat) {
    case 1: v = 0; break;
    case 2: v = max; break;
    case 3: v = (max + 1) / 4; break;
    case 4: v = (max + 1) / 2; break;
    case 5: v = X & max; break;
    case 6: v = X * (max + 1) / SENSOR_W; break;
    case 7: {
        uint32_t b = X * 8 / SENSOR_W;
        rgb[0] = (b == 0 || b == 1 || b == 4 || b == 5) ? max : 0;
        rgb[1] = b < 4 ? max : 0;
        rgb[2] = b % 2 == 0 ? max : 0;
        return (7 - b) * max / 7;
    }
    case 8: v = Y & max; break;
    default: v = (uint32_t)((X + Y + frame) & max); break;
    }
    rgb[0] = rgb[1] = rgb[2] = v;
    return v;
}

static void put(uint8_t *d, uint32_t v, int wide)
{
    d[0] = (uint8_t)v;
    if (wide) d[1] = (uint8_t)(v >> 8);
}

static void fill_image(uint8_t *dst, uint32_t size, uint32_t pf, uint32_t w, uint32_t h,
                       uint32_t ox, uint32_t oy, uint32_t pat, uint64_t frame)
{
    int layout, depth;
    format_layout(pf, &layout, &depth);
    uint32_t max = layout >= L_YUV411 ? 255 : (uint32_t)((1u << depth) - 1);
    int wide = depth > 8, bs = wide ? 2 : 1;
    static const int y411[4] = {1, 2, 4, 5};
    for (uint32_t y = 0; y < h; y++)
        for (uint32_t x = 0; x < w; x++) {
            uint32_t rgb[3], v = pattern(pat, ox + x, oy + y, max, frame, rgb);
            size_t i = (size_t)y * w + x;
            switch (layout) {
            case L_MONO: put(dst + i * bs, v, wide); break;
            case L_RGB:
            case L_BGR:
                for (int k = 0; k < 3; k++)
                    put(dst + (i * 3 + k) * bs, rgb[layout == L_RGB ? k : 2 - k], wide);
                break;
            case L_YUV422: dst[2 * i] = 128; dst[2 * i + 1] = (uint8_t)v; break;
            case L_YUV444: dst[3 * i] = 128; dst[3 * i + 1] = (uint8_t)v; dst[3 * i + 2] = 128; break;
            case L_YUV411: {
                size_t g = i / 4 * 6;
                if (g + y411[i % 4] < size) dst[g + y411[i % 4]] = (uint8_t)v;
                if (i % 4 == 0) {
                    if (g < size) dst[g] = 128;
                    if (g + 3 < size) dst[g + 3] = 128;
                }
                break;
            }
            }
        }
}

/* ---- Callbacks (sb_lock held on entry and exit, released while the callback runs) ------------- */
enum { CB_ACQ, CB_ERR, CB_BUSY };

/* Calls one callback of the stream if the run `gen` is still going. Returns 1 if it was called. */
static int invoke(sb_stream_t *s, uint32_t gen, int kind, uint32_t idx, uint32_t status,
                  cam_image_info_t *info)
{
    s->refs++;
    pthread_mutex_unlock(&sb_lock);
    pthread_mutex_lock(&s->cb);
    pthread_mutex_lock(&sb_lock);
    int ok = sb_stream_alive(s, gen);
    sb_acq_fn acq = ok && kind == CB_ACQ ? s->fn_acq : NULL;
    sb_err_fn err = ok && kind == CB_ERR ? s->fn_err : NULL;
    sb_busy_fn busy = ok && kind == CB_BUSY ? s->fn_busy : NULL;
    uint64_t ctx = kind == CB_ACQ ? s->ctx_acq : kind == CB_ERR ? s->ctx_err : s->ctx_busy;
    uint64_t hc = s->cam->handle, hs = s->handle;
    pthread_mutex_unlock(&sb_lock);
    void *pc = (void *)(uintptr_t)ctx;
    if (acq) acq(hc, hs, info, idx, pc);
    if (err) err(hc, hs, status, idx, pc);
    if (busy) busy(hc, hs, idx, pc);
    pthread_mutex_unlock(&s->cb);
    pthread_mutex_lock(&sb_lock);
    sb_stream_unref_locked(s);  /* the frame thread still holds its own reference */
    return acq || err || busy;
}

/* One frame: events, image into the next ring buffer, image callback. */
static void produce(sb_stream_t *s, uint32_t gen, int trig)
{
    sb_cam_t *c = s->cam;
    uint32_t idx = s->next;
    if (s->locked[idx]) {  /* the ring buffer it needs is still locked: frame dropped */
        if (trig) sb_raise_event(s, gen, EV_FRAME_TRIGGER_ERROR);
        if (sb_stream_alive(s, gen)) invoke(s, gen, CB_BUSY, idx, 0, NULL);
        return;
    }
    int timer = sb_get(c, F_TIMER_TRIGGER_SOURCE) != 0;
    static const int before[] = {EV_FRAME_TRIGGER, EV_TIMER0_START, EV_EXPOSURE_START,
                                 EV_EXPOSURE_END, EV_TIMER0_END, EV_FRAME_TRANSFER_START};
    for (int i = 0; i < 6; i++) {
        int t = before[i];
        if ((t == EV_FRAME_TRIGGER && !trig) || ((t == EV_TIMER0_START || t == EV_TIMER0_END) && !timer))
            continue;
        if (sb_stream_alive(s, gen)) sb_raise_event(s, gen, t);
    }
    if (!sb_stream_alive(s, gen)) return;
    if (!s->buf[idx] && !(s->buf[idx] = malloc(s->max_payload))) {
        invoke(s, gen, CB_ERR, idx, ST_NO_MEMORY, NULL);
        return;
    }
    cam_image_info_t info = {0};
    info.pixelFormat = (uint32_t)sb_get(c, F_PIXEL_FORMAT);
    info.sizeX = (uint32_t)sb_get(c, F_WIDTH);
    info.sizeY = (uint32_t)sb_get(c, F_HEIGHT);
    info.offsetX = (uint32_t)sb_get(c, F_OFFSET_X);
    info.offsetY = (uint32_t)sb_get(c, F_OFFSET_Y);
    info.size = (uint32_t)((uint64_t)info.sizeX * info.sizeY * sb_bits_per_pixel(info.pixelFormat) / 8);
    info.imageId = info.blockId = ++s->image_id;
    info.buffer = s->buf[idx];
    info.timestamp = sb_now_ns();
    fill_image(s->buf[idx], info.size, info.pixelFormat, info.sizeX, info.sizeY, info.offsetX,
               info.offsetY, (uint32_t)sb_get(c, F_TEST_PATTERN), info.imageId);
    s->locked[idx] = 1;
    s->next = (idx + 1) % s->nbuf;

    int alc = sb_get(c, F_GAIN_AUTO) == 2 || sb_get(c, F_EXPOSURE_TIME_CONTROL) == 2;
    if (sb_stream_alive(s, gen)) sb_raise_event(s, gen, EV_FRAME_TRANSFER_END);
    if (alc && sb_stream_alive(s, gen)) sb_raise_event(s, gen, EV_ALC_LATEST_INFORMATION);
    if (alc && sb_stream_alive(s, gen)) sb_raise_event(s, gen, EV_ALC_CONVERGED);
    /* a frame nobody receives (no image callback, or the stream stopped) frees its buffer */
    if (!invoke(s, gen, CB_ACQ, idx, 0, &info)) s->locked[idx] = 0;
}

typedef struct { sb_stream_t *s; uint32_t gen, count; } run_t;

static void *frame_thread(void *p)
{
    run_t r = *(run_t *)p;
    free(p);
    sb_stream_t *s = r.s;
    in_frame_thread = 1;
    pthread_mutex_lock(&sb_lock);
    uint64_t next = sb_now_ns();
    int waiting = 0;  /* FrameTriggerWait already raised for the next trigger */
    while (sb_stream_alive(s, r.gen)) {
        sb_cam_t *c = s->cam;
        int trig = 0;
        if (s->mode == ACQ_IMAGE_BUFFER_READ) {
            if (!s->reads) { pthread_cond_wait(&sb_cond, &sb_lock); continue; }
            s->reads--;
        } else if (sb_get(c, F_TRIGGER_MODE) == 1) {
            if (!waiting) { waiting = 1; sb_raise_event(s, r.gen, EV_FRAME_TRIGGER_WAIT); continue; }
            if (!s->triggers) { pthread_cond_wait(&sb_cond, &sb_lock); continue; }
            s->triggers--;
            trig = 1;
            waiting = 0;
        } else {
            uint64_t now = sb_now_ns();
            waiting = 0;
            if (now < next) {
                struct timespec ts = {(time_t)(next / 1000000000u), (long)(next % 1000000000u)};
                pthread_cond_timedwait(&sb_cond, &sb_lock, &ts);
                continue;
            }
            uint64_t period = (uint64_t)(1e9 / sb_get(c, F_ACQ_FRAME_RATE));
            next = next + period > now ? next + period : now + period;
        }
        produce(s, r.gen, trig);
        if (s->mode == ACQ_MULTI_FRAME && --r.count == 0) break;  /* stays started until Stop */
    }
    sb_threads--;
    pthread_cond_broadcast(&sb_cond);
    sb_stream_unref_locked(s);
    pthread_mutex_unlock(&sb_lock);
    return NULL;
}

/* ---- Stream calls ------------------------------------------------------------------------------ */
API int32_t _Strm_SetApiInternalRingBufferCountEx(uint32_t count)
{
    pthread_mutex_lock(&sb_lock);
    int32_t st = !sb_initialized ? ST_NOT_INITIALIZE
               : count < 2 || count > 512 ? ST_INVALID_PARAMETER : ST_SUCCESS;
    if (!st) sb_ring_count = count;
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Strm_Open(uint64_t hCam, uint64_t *hStrm, uint32_t *maxPayloadSize,
                       uint32_t bufferCount, uint32_t maxPacketSize)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st && (!hStrm || !maxPayloadSize || !bufferCount)) st = ST_INVALID_PARAMETER;
    if (!st && maxPacketSize &&
        (maxPacketSize < c->info->packet_min || maxPacketSize > c->info->packet_max))
        st = ST_INVALID_PARAMETER;
    if (!st && c->strm) st = ST_ALREADY_OPENED;
    sb_stream_t *s = NULL;
    if (!st) {
        s = calloc(1, sizeof *s);
        if (s) {
            s->buf = calloc(bufferCount, sizeof *s->buf);
            s->locked = calloc(bufferCount, 1);
        }
        if (!s || !s->buf || !s->locked) {
            if (s) { free(s->buf); free(s->locked); free(s); }
            st = ST_NO_MEMORY;
        }
    }
    if (!st) {
        sb_init_recursive(&s->cb);
        s->handle = sb_new_handle();
        s->cam = c;
        s->refs = 1;
        s->nbuf = bufferCount;
        s->max_payload = sb_max_payload();
        s->packet = maxPacketSize ? maxPacketSize : c->info->packet_default;
        s->ring = sb_ring_count;
        c->strm = s;
        *hStrm = s->handle;
        *maxPayloadSize = s->max_payload;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* Waits for a running callback of the stream, then drops the reference taken by the caller. */
static void release(sb_stream_t *s)
{
    sb_cb_sync(&s->cb);
    pthread_mutex_lock(&sb_lock);
    sb_stream_unref_locked(s);
    pthread_mutex_unlock(&sb_lock);
}

API int32_t _Strm_Close(uint64_t hStrm)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (s) {
        st = ST_SUCCESS;  /* a removed camera's stream is still closed */
        sb_stream_close_locked(s);
    }
    pthread_mutex_unlock(&sb_lock);
    if (s) release(s);
    return st;
}

static int32_t set_callback(uint64_t hStrm, int kind, uint64_t context, void *fn)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (!st) {
        if (kind == CB_ACQ) { s->fn_acq = (sb_acq_fn)fn; s->ctx_acq = context; }
        if (kind == CB_ERR) { s->fn_err = (sb_err_fn)fn; s->ctx_err = context; }
        if (kind == CB_BUSY) { s->fn_busy = (sb_busy_fn)fn; s->ctx_busy = context; }
    }
    if (s) s->refs++;
    pthread_mutex_unlock(&sb_lock);
    if (s) release(s);  /* a callback still running on another thread ends before this returns */
    return st;
}

API int32_t _Strm_SetCallbackImageAcquired(uint64_t h, uint64_t context, void *fn)
{
    return set_callback(h, CB_ACQ, context, fn);
}

API int32_t _Strm_SetCallbackImageError(uint64_t h, uint64_t context, void *fn)
{
    return set_callback(h, CB_ERR, context, fn);
}

API int32_t _Strm_SetCallbackBufferBusy(uint64_t h, uint64_t context, void *fn)
{
    return set_callback(h, CB_BUSY, context, fn);
}

API int32_t _Strm_Start(uint64_t hStrm, uint32_t acqMode)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (!st && acqMode != ACQ_CONTINUOUS && acqMode != ACQ_MULTI_FRAME &&
        acqMode != ACQ_IMAGE_BUFFER_READ)
        st = ST_INVALID_PARAMETER;
    if (!st && s->cam->access == 0) st = ST_ACCESS_DENIED;
    if (!st && s->started) st = ST_BUSY;
    run_t *r = NULL;
    if (!st && !(r = malloc(sizeof *r))) st = ST_NO_MEMORY;
    if (!st) {
        s->started = 1;
        s->gen++;
        s->mode = acqMode;
        s->triggers = s->reads = 0;
        s->image_id = 0;
        r->s = s;
        r->gen = s->gen;
        r->count = (uint32_t)sb_get(s->cam, F_ACQ_FRAME_COUNT);
        pthread_attr_t a;
        pthread_t t;
        pthread_attr_init(&a);
        pthread_attr_setdetachstate(&a, PTHREAD_CREATE_DETACHED);
        if (pthread_create(&t, &a, frame_thread, r)) {
            free(r);
            s->started = 0;
            st = ST_NO_MEMORY;
        } else {
            s->refs++;
            sb_threads++;
        }
        pthread_attr_destroy(&a);
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* Stop and Abort: no difference in the stand-in. Callable from inside a callback. */
static int32_t stop(uint64_t hStrm)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (!st) {
        s->started = 0;
        pthread_cond_broadcast(&sb_cond);
    }
    if (s) s->refs++;
    pthread_mutex_unlock(&sb_lock);
    if (s) release(s);
    return st;
}

API int32_t _Strm_Stop(uint64_t hStrm) { return stop(hStrm); }
API int32_t _Strm_Abort(uint64_t hStrm) { return stop(hStrm); }

API int32_t _Strm_UnlockBuffer(uint64_t hStrm, uint32_t bufferIndex)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (!st && bufferIndex >= s->nbuf) st = ST_INVALID_PARAMETER;
    if (!st) {
        s->locked[bufferIndex] = 0;
        pthread_cond_broadcast(&sb_cond);
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Chunk_AttachBuffer(uint64_t hStrm, void *buffer, uint32_t payloadSize)
{
    pthread_mutex_lock(&sb_lock);
    sb_stream_t *s;
    int32_t st = strm_get(hStrm, &s);
    if (!st && !buffer) st = ST_INVALID_PARAMETER;
    if (!st) {
        const sb_cam_t *c = s->cam;
        uint64_t frame = (uint64_t)sb_get(c, F_WIDTH) * (uint64_t)sb_get(c, F_HEIGHT) *
                         sb_bits_per_pixel((uint32_t)sb_get(c, F_PIXEL_FORMAT)) / 8;
        if (payloadSize < frame) st = ST_BUFFER_TOO_SMALL;
        else if (sb_get(c, F_CHUNK_MODE_ACTIVE) != 1) st = ST_NOT_READY;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}
