/* Stand-in for the camera driver and the cameras: system (initialize, enumeration, camera
 * information), signals, camera open/close and unplugging. No hardware and no networking: the
 * GEV addresses below are loopback data that nothing ever contacts. */
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "stub.h"

pthread_mutex_t sb_lock = PTHREAD_MUTEX_INITIALIZER;
pthread_cond_t sb_cond;
int sb_initialized;
int sb_ncams;
sb_cam_t sb_cams[2];
uint32_t sb_ring_count = 4;
int sb_threads;

/* ---- The cameras: index 0 U3V, index 1 GEV (both 640 x 480) ------------------------------ */
static const sb_caminfo_t cam_table[2] = {
    {
        .type = 1,
        .manufacturer = "Standin Optics",
        .model = "SO-U640",
        .serial = "U640-000101",
        .user_name = "u3v-cam",
        .family = "SO-640 Series",
        .device_version = "1.2.0",
        .manufacturer_info = "USB3 Vision stand-in camera",
        .adapter_vendor_id = 0xFFF1,
        .adapter_device_id = 0x0640,
        .adapter_max_packet = 65536,
        .packet_min = 1024, .packet_max = 65536, .packet_default = 65536,
    },
    {
        .type = 2,
        .manufacturer = "Standin Optics",
        .model = "SO-G640",
        .serial = "G640-000202",
        .user_name = "gev-cam",
        .display_name = "SO-G640 (G640-000202)",
        .mac = {0x02, 0x00, 0x5E, 0x10, 0x06, 0x40},
        .ip_flags = {1, 1, 1, 0, 0, 1},
        .ip = {127, 0, 0, 2}, .subnet = {255, 0, 0, 0}, .gateway = {127, 0, 0, 1},
        .adapter_mac = {0x02, 0x00, 0x5E, 0x10, 0x00, 0x01},
        .adapter_ip = {127, 0, 0, 1}, .adapter_subnet = {255, 0, 0, 0},
        .adapter_gateway = {0, 0, 0, 0},
        .adapter_name = "Loopback stand-in adapter",
        .packet_min = 576, .packet_max = 9000, .packet_default = 1500,
    },
};

/* _CAM_INFO, packed, 1530 bytes. */
#pragma pack(push, 1)
typedef struct {
    uint32_t type;
    char manufacturer[64], model[64], serial[64], user_name[64];
    char family[64], device_version[64], manufacturer_info[64];
    uint32_t adapter_vendor_id, adapter_device_id, adapter_max_packet;
    char display_name[512];
    uint8_t mac[6], ip_flags[6], ip[4], subnet[4], gateway[4];
    uint8_t adapter_mac[6], adapter_ip[4], adapter_subnet[4], adapter_gateway[4];
    char adapter_name[512];
} cam_info_t;
#pragma pack(pop)
_Static_assert(sizeof(cam_info_t) == 1530, "_CAM_INFO size");
_Static_assert(offsetof(cam_info_t, adapter_vendor_id) == 452, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, display_name) == 464, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, mac) == 976, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, ip) == 988, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, adapter_mac) == 1000, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, adapter_ip) == 1006, "_CAM_INFO layout");
_Static_assert(offsetof(cam_info_t, adapter_name) == 1018, "_CAM_INFO layout");

/* ---- Helpers -------------------------------------------------------------------------------- */
static pthread_once_t once = PTHREAD_ONCE_INIT;
static pthread_mutex_t sig_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t sig_cond;
static uint64_t next_handle = 0x100;

static void once_init(void)
{
    pthread_condattr_t a;
    pthread_condattr_init(&a);
    pthread_condattr_setclock(&a, CLOCK_MONOTONIC);
    pthread_cond_init(&sb_cond, &a);
    pthread_cond_init(&sig_cond, &a);
    pthread_condattr_destroy(&a);
}

void sb_once(void) { pthread_once(&once, once_init); }

uint64_t sb_now_ns(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint64_t)t.tv_sec * 1000000000u + (uint64_t)t.tv_nsec;
}

uint64_t sb_new_handle(void) { return next_handle++; }  /* sb_lock held */

void sb_init_recursive(pthread_mutex_t *m)
{
    pthread_mutexattr_t a;
    pthread_mutexattr_init(&a);
    pthread_mutexattr_settype(&a, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(m, &a);
    pthread_mutexattr_destroy(&a);
}

static sb_cam_t *find_cam(uint64_t h)  /* an open camera, removed or not */
{
    for (int i = 0; i < sb_ncams; i++)
        if (h && sb_cams[i].open && sb_cams[i].handle == h) return &sb_cams[i];
    return NULL;
}

int32_t sb_cam_get(uint64_t hCam, sb_cam_t **out)
{
    if (!sb_initialized) return ST_NOT_INITIALIZE;
    sb_cam_t *c = find_cam(hCam);
    if (!c) return ST_INVALID_CAMERA_HANDLE;
    if (c->removed) return ST_CAMERA_NOT_RESPONDING;
    *out = c;
    return ST_SUCCESS;
}

/* Closes a camera's stream and event channels; they are handed back for sb_cb_sync + unref. */
static void close_channels_locked(sb_cam_t *c, sb_stream_t **s, sb_event_t **e)
{
    *s = c->strm;
    *e = c->evt;
    if (*s) sb_stream_close_locked(*s);
    if (*e) sb_event_close_locked(*e);
}

static void release_channels(sb_stream_t *s, sb_event_t *e)
{
    if (s) sb_cb_sync(&s->cb);
    if (e) sb_cb_sync(&e->cb);
    pthread_mutex_lock(&sb_lock);
    if (s) sb_stream_unref_locked(s);
    if (e) sb_event_unref_locked(e);
    pthread_mutex_unlock(&sb_lock);
}

/* ---- System ---------------------------------------------------------------------------------- */
API int32_t _Sys_Initialize(uint32_t camType)
{
    sb_once();
    pthread_mutex_lock(&sb_lock);
    int32_t st = ST_SUCCESS;
    if (sb_initialized) st = ST_ALREADY_INITIALIZED;
    else if ((camType & 3) == 0) st = ST_INVALID_PARAMETER;
    else {
        sb_ncams = 0;
        for (int i = 0; i < 2; i++) {
            if (!(camType & cam_table[i].type)) continue;
            sb_cam_t *c = &sb_cams[sb_ncams++];
            memset(c, 0, sizeof *c);
            c->info = &cam_table[i];
            strcpy(c->user_name, cam_table[i].user_name);
            sb_features_reset(c);
        }
        sb_ring_count = 4;
        sb_initialized = 1;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Sys_Terminate(void)
{
    sb_stream_t *s[2] = {0};
    sb_event_t *e[2] = {0};
    pthread_mutex_lock(&sb_lock);
    if (!sb_initialized) {
        pthread_mutex_unlock(&sb_lock);
        return ST_NOT_INITIALIZE;
    }
    for (int i = 0; i < sb_ncams; i++) {
        close_channels_locked(&sb_cams[i], &s[i], &e[i]);
        sb_cams[i].open = 0;
    }
    sb_initialized = 0;
    pthread_cond_broadcast(&sb_cond);
    pthread_mutex_unlock(&sb_lock);
    for (int i = 0; i < 2; i++) release_channels(s[i], e[i]);
    sb_wait_threads();
    return ST_SUCCESS;
}

API int32_t _Sys_GetNumOfCameras(uint32_t *count)
{
    pthread_mutex_lock(&sb_lock);
    int32_t st = !sb_initialized ? ST_NOT_INITIALIZE : !count ? ST_INVALID_PARAMETER : ST_SUCCESS;
    if (!st) *count = (uint32_t)sb_ncams;
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Sys_GetCameraInformation(uint32_t index, void *info)
{
    pthread_mutex_lock(&sb_lock);
    int32_t st = ST_SUCCESS;
    if (!sb_initialized) st = ST_NOT_INITIALIZE;
    else if (!info) st = ST_INVALID_PARAMETER;
    else if (index >= (uint32_t)sb_ncams) st = ST_INVALID_CAMERA_INDEX;
    else {
        const sb_cam_t *c = &sb_cams[index];
        const sb_caminfo_t *t = c->info;
        cam_info_t o;
        memset(&o, 0, sizeof o);
#define CPY(dst, src) do { if (src) strncpy(dst, src, sizeof(dst) - 1); } while (0)
        o.type = t->type;
        CPY(o.manufacturer, t->manufacturer);
        CPY(o.model, t->model);
        CPY(o.serial, t->serial);
        CPY(o.user_name, c->user_name);
        CPY(o.family, t->family);
        CPY(o.device_version, t->device_version);
        CPY(o.manufacturer_info, t->manufacturer_info);
        CPY(o.display_name, t->display_name);
        CPY(o.adapter_name, t->adapter_name);
#undef CPY
        o.adapter_vendor_id = t->adapter_vendor_id;
        o.adapter_device_id = t->adapter_device_id;
        o.adapter_max_packet = t->adapter_max_packet;
        memcpy(o.mac, t->mac, 6);
        memcpy(o.ip_flags, t->ip_flags, 6);
        memcpy(o.ip, t->ip, 4);
        memcpy(o.subnet, t->subnet, 4);
        memcpy(o.gateway, t->gateway, 4);
        memcpy(o.adapter_mac, t->adapter_mac, 6);
        memcpy(o.adapter_ip, t->adapter_ip, 4);
        memcpy(o.adapter_subnet, t->adapter_subnet, 4);
        memcpy(o.adapter_gateway, t->adapter_gateway, 4);
        memcpy(info, &o, sizeof o);
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* ---- Signals (auto-reset; usable without _Sys_Initialize) ------------------------------------ */
typedef struct sb_sig { struct sb_sig *next; int set; } sb_sig_t;
static sb_sig_t *sig_list;

static sb_sig_t *sig_find(void *h)
{
    for (sb_sig_t *p = sig_list; p; p = p->next)
        if (h && p == h) return p;
    return NULL;
}

API int32_t _Misc_CreateSignal(void **h)
{
    if (!h) return ST_INVALID_PARAMETER;
    sb_sig_t *s = calloc(1, sizeof *s);
    if (!s) return ST_NO_MEMORY;
    pthread_mutex_lock(&sig_lock);
    s->next = sig_list;
    sig_list = s;
    pthread_mutex_unlock(&sig_lock);
    *h = s;
    return ST_SUCCESS;
}

int sb_signal_set(void *h)
{
    sb_once();
    pthread_mutex_lock(&sig_lock);
    sb_sig_t *s = sig_find(h);
    if (s) {
        s->set = 1;
        pthread_cond_broadcast(&sig_cond);
    }
    pthread_mutex_unlock(&sig_lock);
    return s != NULL;
}

API int32_t _Misc_SetSignal(void *h)
{
    return sb_signal_set(h) ? ST_SUCCESS : ST_INVALID_PARAMETER;
}

API int32_t _Misc_CloseSignal(void *h)
{
    sb_once();
    pthread_mutex_lock(&sig_lock);
    sb_sig_t **pp = &sig_list;
    while (*pp && *pp != h) pp = &(*pp)->next;
    sb_sig_t *s = *pp;
    if (s) {
        *pp = s->next;
        free(s);
        pthread_cond_broadcast(&sig_cond);  /* a waiter on it returns InvalidParameter */
    }
    pthread_mutex_unlock(&sig_lock);
    return s ? ST_SUCCESS : ST_INVALID_PARAMETER;
}

/* Waits until one of the signals is set; the lowest signaled index wins and is reset. */
API int32_t _Misc_WaitForSignals(uint32_t count, void **handles, uint32_t timeoutMs,
                                 uint32_t *signaledIndex)
{
    if (!count || !handles || !signaledIndex) return ST_INVALID_PARAMETER;
    sb_once();
    struct timespec dl;
    clock_gettime(CLOCK_MONOTONIC, &dl);
    dl.tv_sec += timeoutMs / 1000;
    dl.tv_nsec += (long)(timeoutMs % 1000) * 1000000L;
    if (dl.tv_nsec >= 1000000000L) { dl.tv_sec++; dl.tv_nsec -= 1000000000L; }
    int32_t st;
    pthread_mutex_lock(&sig_lock);
    for (;;) {
        st = ST_TIMEOUT;
        uint32_t i;
        for (i = 0; i < count; i++)
            if (!sig_find(handles[i])) break;
        if (i < count) { st = ST_INVALID_PARAMETER; break; }
        for (i = 0; i < count; i++) {
            sb_sig_t *s = handles[i];
            if (s->set) {
                s->set = 0;
                *signaledIndex = i;
                st = ST_SUCCESS;
                break;
            }
        }
        if (st == ST_SUCCESS) break;
        if (timeoutMs == 0xFFFFFFFFu) pthread_cond_wait(&sig_cond, &sig_lock);
        else if (pthread_cond_timedwait(&sig_cond, &sig_lock, &dl)) break;  /* timed out */
    }
    pthread_mutex_unlock(&sig_lock);
    return st;
}

/* ---- Camera ---------------------------------------------------------------------------------- */
API int32_t _Cam_Open(uint32_t index, uint64_t *hCam, void *removedSignal, uint8_t useGenApi,
                      uint32_t accessMode)
{
    pthread_mutex_lock(&sb_lock);
    int32_t st = ST_SUCCESS;
    if (!sb_initialized) st = ST_NOT_INITIALIZE;
    else if (!hCam) st = ST_INVALID_PARAMETER;
    else if (index >= (uint32_t)sb_ncams) st = ST_INVALID_CAMERA_INDEX;
    else if (sb_cams[index].removed) st = ST_CAMERA_NOT_RESPONDING;
    else if (sb_cams[index].open) st = ST_ALREADY_OPENED;
    else if (accessMode != 0 && accessMode != 1 && accessMode != 3) st = ST_INVALID_PARAMETER;
    else {
        pthread_mutex_lock(&sig_lock);
        if (removedSignal && !sig_find(removedSignal)) st = ST_INVALID_PARAMETER;
        pthread_mutex_unlock(&sig_lock);
    }
    if (!st) {
        sb_cam_t *c = &sb_cams[index];
        c->open = 1;
        c->handle = sb_new_handle();
        c->access = accessMode;
        c->genapi = useGenApi ? 1 : 0;
        c->removed_signal = removedSignal;
        c->heartbeat = 0;
        c->heartbeat_ms = 0;
        sb_features_open(c);
        *hCam = c->handle;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Cam_Close(uint64_t hCam)
{
    sb_stream_t *s = NULL;
    sb_event_t *e = NULL;
    pthread_mutex_lock(&sb_lock);
    int32_t st = ST_SUCCESS;
    sb_cam_t *c = NULL;
    if (!sb_initialized) st = ST_NOT_INITIALIZE;
    else if (!(c = find_cam(hCam))) st = ST_INVALID_CAMERA_HANDLE;
    else {
        close_channels_locked(c, &s, &e);
        c->open = 0;
        c->removed_signal = NULL;
        pthread_cond_broadcast(&sb_cond);
    }
    pthread_mutex_unlock(&sb_lock);
    release_channels(s, e);
    return st;
}

API int32_t _Cam_SetHeartbeat(uint64_t hCam, uint8_t enable, uint32_t timeoutMs)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st) {
        c->heartbeat = enable ? 1 : 0;
        c->heartbeat_ms = timeoutMs;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

/* U3V only: reset of the port or of one pipe (0 control, 1 streaming, 2 event). */
static int32_t u3v_call(uint64_t hCam, uint32_t pipe)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st && c->info->type != 1) st = ST_NOT_IMPLEMENTED;
    else if (!st && pipe > 2) st = ST_INVALID_PARAMETER;
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Cam_ResetPort(uint64_t hCam) { return u3v_call(hCam, 0); }
API int32_t _Cam_AbortPipe(uint64_t hCam, uint32_t pipe) { return u3v_call(hCam, pipe); }
API int32_t _Cam_ResetPipe(uint64_t hCam, uint32_t pipe) { return u3v_call(hCam, pipe); }

/* Stand-in only: the camera at this index is unplugged. A started stream reports its in-flight
 * buffer with FlushedByCameraRemove and stops, then the removed signal of _Cam_Open is set. */
API int32_t _Stub_RemoveCamera(uint32_t index)
{
    pthread_mutex_lock(&sb_lock);
    if (!sb_initialized) {
        pthread_mutex_unlock(&sb_lock);
        return ST_NOT_INITIALIZE;
    }
    if (index >= (uint32_t)sb_ncams) {
        pthread_mutex_unlock(&sb_lock);
        return ST_INVALID_CAMERA_INDEX;
    }
    sb_cam_t *c = &sb_cams[index];
    if (c->removed) {
        pthread_mutex_unlock(&sb_lock);
        return ST_SUCCESS;
    }
    c->removed = 1;
    void *sig = c->open ? c->removed_signal : NULL;
    sb_stream_t *s = c->strm;
    uint32_t idx = 0;
    if (s && s->started) {
        s->started = 0;
        s->refs++;
        idx = s->next;
    } else s = NULL;
    pthread_cond_broadcast(&sb_cond);
    pthread_mutex_unlock(&sb_lock);

    if (s) {
        pthread_mutex_lock(&s->cb);
        pthread_mutex_lock(&sb_lock);
        sb_err_fn fn = s->closed ? NULL : s->fn_err;
        void *ctx = (void *)(uintptr_t)s->ctx_err;
        uint64_t hc = c->handle, hs = s->handle;
        pthread_mutex_unlock(&sb_lock);
        if (fn) fn(hc, hs, ST_FLUSHED_BY_CAMERA_REMOVE, idx, ctx);
        pthread_mutex_unlock(&s->cb);
        pthread_mutex_lock(&sb_lock);
        sb_stream_unref_locked(s);
        pthread_mutex_unlock(&sb_lock);
    }
    if (sig) sb_signal_set(sig);
    return ST_SUCCESS;
}
