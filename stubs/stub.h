/* Stand-in for the camera driver and the cameras: shared declarations of system.c, features.c,
 * stream.c and events.c. A plain device stand-in (state, range checks, images, events); no
 * hardware and no networking. See native-contract.md. */
#ifndef STUB_H
#define STUB_H

#include <stdint.h>
#include <stddef.h>
#include <pthread.h>

#define API __attribute__((visibility("default")))
#define HID __attribute__((visibility("hidden")))

/* Status numbers (CamApiStatus). */
enum {
    ST_SUCCESS = 0, ST_NOT_INITIALIZE = 1, ST_ALREADY_INITIALIZED = 2, ST_NOT_FOUND = 3,
    ST_ALREADY_OPENED = 4, ST_ALREADY_ACTIVATED = 5, ST_INVALID_CAMERA_INDEX = 6,
    ST_INVALID_CAMERA_HANDLE = 7, ST_INVALID_NODE_HANDLE = 8, ST_INVALID_STREAM_HANDLE = 9,
    ST_INVALID_EVENT_HANDLE = 0xB, ST_INVALID_PARAMETER = 0xD, ST_BUFFER_TOO_SMALL = 0xE,
    ST_NO_MEMORY = 0xF, ST_NOT_IMPLEMENTED = 0x11, ST_TIMEOUT = 0x12,
    ST_CAMERA_NOT_RESPONDING = 0x13, ST_NOT_READY = 0x15, ST_GENICAM_ERROR = 0x102,
    ST_ACCESS_DENIED = 0x804, ST_BUSY = 0x805, ST_NOT_WRITABLE = 0x807,
    ST_FLUSHED_BY_CAMERA_REMOVE = 0x100E, ST_INVALID_PARAMETER_FROM_CAM = 0x8002
};

/* Sensor size. */
#define SENSOR_W 640
#define SENSOR_H 480

/* Acquisition modes given to _Strm_Start. */
enum { ACQ_CONTINUOUS = 8, ACQ_MULTI_FRAME = 9, ACQ_IMAGE_BUFFER_READ = 10 };

/* Event types (CameraEventType). */
enum {
    EV_FRAME_TRIGGER, EV_FRAME_TRIGGER_ERROR, EV_FRAME_TRIGGER_WAIT, EV_FRAME_TRANSFER_START,
    EV_FRAME_TRANSFER_END, EV_EXPOSURE_START, EV_EXPOSURE_END, EV_TIMER0_START, EV_TIMER0_END,
    EV_ALC_LATEST_INFORMATION, EV_ALC_CONVERGED, EV_COUNT
};

/* Feature ids: index into sb_features (features.c, where the table with ranges is). */
enum {
    F_WIDTH, F_HEIGHT, F_OFFSET_X, F_OFFSET_Y, F_IMAGE_FORMAT_SELECTOR,
    F_BINNING_H, F_BINNING_V, F_DECIMATION_H, F_DECIMATION_V, F_REVERSE_X, F_REVERSE_Y,
    F_PIXEL_FORMAT, F_TEST_PATTERN,
    F_ACQ_FRAME_COUNT, F_ACQ_FRAME_RATE_CONTROL, F_ACQ_FRAME_RATE, F_IMAGE_BUFFER_MODE,
    F_IMAGE_BUFFER_READ,
    F_TRIGGER_MODE, F_TRIGGER_SEQUENCE, F_TRIGGER_SOURCE, F_TRIGGER_ADDITIONAL_PARAMETER,
    F_TRIGGER_DELAY, F_TRIGGER_ACTIVATION, F_TRIGGER_SOFTWARE,
    F_EXPOSURE_TIME_CONTROL, F_EXPOSURE_TIME,
    F_LINE_MODE_ALL, F_LINE_INVERTER_ALL, F_USER_OUTPUT_VALUE_ALL, F_LINE_SELECTOR, F_LINE_SOURCE,
    F_TIMER_DURATION, F_TIMER_DELAY, F_TIMER_TRIGGER_SOURCE,
    F_GAIN, F_GAIN_AUTO, F_BLACK_LEVEL, F_GAMMA,
    F_BALANCE_RATIO_SELECTOR, F_BALANCE_RATIO, F_BALANCE_WHITE_AUTO,
    F_HUE, F_SATURATION, F_SHARPNESS, F_CCM_SELECTOR, F_CCM_VALUE,
    F_LUT_ENABLE, F_LUT_INDEX, F_LUT_VALUE,
    F_USER_SET_SELECTOR, F_USER_SET_LOAD, F_USER_SET_SAVE, F_USER_SET_QUICK_SAVE,
    F_USER_SET_SAVE_AND_SET_DEFAULT, F_USER_SET_DEFAULT,
    F_SEQ_ENABLE, F_SEQ_TERMINATE_AT, F_SEQ_INDEX, F_SEQ_ENTRY,
    F_CHUNK_MODE_ACTIVE, F_ANTI_GLITCH, F_ANTI_CHATTERING, F_FRAME_SYNCHRONIZATION,
    F_DPC_ENABLE, F_DPC_NUMBER, F_DPC_INDEX, F_DPC_POSITION_X, F_DPC_POSITION_Y,
    F_DEVICE_USER_ID,
    F_COUNT
};

enum { T_INT, T_FLOAT, T_BOOL, T_ENUM, T_STRING, T_COMMAND };

typedef struct { const char *name; int64_t value; } sb_entry_t;

typedef struct {
    const char *name;
    int type;
    double min, max, def;       /* Int/Float range and default (Bool: 0/1; Enum: default entry value) */
    const sb_entry_t *entries;  /* Enum entries, ended by a NULL name */
    int sel;                    /* selector feature id (0 = none: Width is never a selector) */
    int flags;
} sb_feature_t;

#define FL_LOCKED_WHILE_STREAMING 1  /* NotWritable while the stream is started */
#define FL_NOT_IN_USER_SET        2  /* not stored in or restored from a user set */

#define NVALS 512                    /* room for every value slot of the table */
#define NUSERSETS 16                 /* 0 = Default (factory), 1..15 user sets */

struct sb_stream;
struct sb_event;

/* Fixed information of one camera (the info table in system.c). */
typedef struct {
    uint32_t type;  /* 1 U3V, 2 GEV */
    const char *manufacturer, *model, *serial, *user_name;
    const char *family, *device_version, *manufacturer_info;
    uint32_t adapter_vendor_id, adapter_device_id, adapter_max_packet;
    const char *display_name;
    uint8_t mac[6];
    uint8_t ip_flags[6];  /* support LLA, DHCP, persistent; current LLA, DHCP, persistent */
    uint8_t ip[4], subnet[4], gateway[4];
    uint8_t adapter_mac[6], adapter_ip[4], adapter_subnet[4], adapter_gateway[4];
    const char *adapter_name;
    uint32_t packet_min, packet_max, packet_default;  /* accepted maxPacketSize of _Strm_Open */
} sb_caminfo_t;

typedef struct sb_cam {
    const sb_caminfo_t *info;
    char user_name[64];
    int open, removed;
    uint64_t handle;
    uint32_t access;            /* 0 Open (read only), 1 Control, 3 Exclusive */
    uint8_t genapi;
    void *removed_signal;
    uint8_t heartbeat;
    uint32_t heartbeat_ms;
    double cur[NVALS];          /* current feature values */
    double set[NUSERSETS][NVALS];
    uint8_t set_saved[NUSERSETS];
    struct sb_stream *strm;
    struct sb_event *evt;
} sb_cam_t;

typedef void (*sb_acq_fn)(uint64_t, uint64_t, void *, uint32_t, void *);
typedef void (*sb_err_fn)(uint64_t, uint64_t, uint32_t, uint32_t, void *);
typedef void (*sb_busy_fn)(uint64_t, uint64_t, uint32_t, void *);
typedef void (*sb_evt_fn)(uint64_t, uint64_t, void *);

typedef struct sb_stream {
    uint64_t handle;
    sb_cam_t *cam;
    int closed, refs;           /* freed when closed and no frame thread / caller holds it */
    uint32_t nbuf, max_payload, packet, ring;
    uint8_t **buf;              /* allocated on first use, max_payload bytes each */
    uint8_t *locked;
    uint32_t next;              /* round-robin buffer the next frame goes into */
    int started;
    uint32_t mode, gen, left, triggers, reads;
    uint64_t image_id;
    sb_acq_fn fn_acq; sb_err_fn fn_err; sb_busy_fn fn_busy;
    uint64_t ctx_acq, ctx_err, ctx_busy;
    pthread_mutex_t cb;         /* recursive; held while one of its callbacks runs */
} sb_stream_t;

typedef struct sb_event {
    uint64_t handle;
    sb_cam_t *cam;
    int closed, refs;
    uint32_t num;
    sb_evt_fn fn[EV_COUNT];
    uint64_t ctx[EV_COUNT];
    pthread_mutex_t cb;         /* recursive; held while one of its callbacks runs */
} sb_event_t;

/* Global state, all guarded by sb_lock (never held while a callback runs). */
HID extern pthread_mutex_t sb_lock;
HID extern pthread_cond_t sb_cond;   /* broadcast on every change frame threads wait for */
HID extern int sb_initialized;
HID extern int sb_ncams;
HID extern sb_cam_t sb_cams[2];
HID extern uint32_t sb_ring_count;
HID extern int sb_threads;           /* frame threads alive */
HID extern const sb_feature_t sb_features[F_COUNT];

HID void sb_once(void);
HID uint64_t sb_now_ns(void);
HID uint64_t sb_new_handle(void);
HID void sb_init_recursive(pthread_mutex_t *m);
HID int32_t sb_cam_get(uint64_t hCam, sb_cam_t **out);   /* NotInitialize / handle / removed */
HID int sb_signal_set(void *h);

/* features.c */
HID void sb_features_reset(sb_cam_t *c);                    /* factory table, user sets empty */
HID void sb_features_open(sb_cam_t *c);                     /* load the default user set */
HID double sb_get(const sb_cam_t *c, int f);                /* value at the current selector slot */
HID uint32_t sb_bits_per_pixel(uint32_t pixel_format);
HID uint32_t sb_max_payload(void);

/* stream.c / events.c */
HID void sb_stream_close_locked(sb_stream_t *s);            /* marks closed, unhooks; caller unrefs */
HID void sb_stream_unref_locked(sb_stream_t *s);
HID void sb_cb_sync(pthread_mutex_t *cb);                   /* waits for a running callback */
HID void sb_event_close_locked(sb_event_t *e);
HID void sb_event_unref_locked(sb_event_t *e);
HID void sb_raise_event(sb_stream_t *s, uint32_t gen, int type);  /* sb_lock held in and out */
HID int sb_stream_alive(const sb_stream_t *s, uint32_t gen);
HID void sb_wait_threads(void);

#endif
