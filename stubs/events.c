/* Stand-in for the camera driver and the cameras: event channels. The frame thread of the
 * camera's stream raises the events (see produce() in stream.c): FrameTrigger on a software
 * trigger, Timer0Start/End when TimerTriggerSource is not Off, ExposureStart, ExposureEnd,
 * FrameTransferStart, FrameTransferEnd for every frame, ALCLatestInformation and ALCConverged for
 * every frame while GainAuto or ExposureTimeControl is Auto, FrameTriggerWait when trigger mode
 * waits for the next trigger, FrameTriggerError on a trigger while the ring buffer is locked. */
#include <stdlib.h>
#include "stub.h"

static sb_event_t *find_event(uint64_t h)
{
    for (int i = 0; i < sb_ncams; i++)
        if (h && sb_cams[i].evt && sb_cams[i].evt->handle == h) return sb_cams[i].evt;
    return NULL;
}

/* sb_lock held. *out is set whenever the handle is an open channel, even on a removed camera. */
static int32_t evt_get(uint64_t h, sb_event_t **out)
{
    *out = NULL;
    if (!sb_initialized) return ST_NOT_INITIALIZE;
    sb_event_t *e = find_event(h);
    if (!e) return ST_INVALID_EVENT_HANDLE;
    *out = e;
    return e->cam->removed ? ST_CAMERA_NOT_RESPONDING : ST_SUCCESS;
}

void sb_event_close_locked(sb_event_t *e)
{
    e->closed = 1;
    if (e->cam->evt == e) e->cam->evt = NULL;
}

void sb_event_unref_locked(sb_event_t *e)
{
    if (--e->refs) return;
    pthread_mutex_destroy(&e->cb);
    free(e);
}

/* Waits for a running callback of the channel, then drops the reference taken by the caller. */
static void release(sb_event_t *e)
{
    sb_cb_sync(&e->cb);
    pthread_mutex_lock(&sb_lock);
    sb_event_unref_locked(e);
    pthread_mutex_unlock(&sb_lock);
}

void sb_raise_event(sb_stream_t *s, uint32_t gen, int type)
{
    sb_event_t *e = s->cam->evt;
    if (!e || !e->fn[type]) return;
    e->refs++;
    pthread_mutex_unlock(&sb_lock);
    pthread_mutex_lock(&e->cb);
    pthread_mutex_lock(&sb_lock);
    sb_evt_fn fn = !e->closed && sb_stream_alive(s, gen) ? e->fn[type] : NULL;
    void *ctx = (void *)(uintptr_t)e->ctx[type];
    uint64_t hc = s->cam->handle, he = e->handle;
    pthread_mutex_unlock(&sb_lock);
    if (fn) fn(hc, he, ctx);
    pthread_mutex_unlock(&e->cb);
    pthread_mutex_lock(&sb_lock);
    sb_event_unref_locked(e);
}

API int32_t _Evt_Open(uint64_t hCam, uint64_t *hEvt, uint32_t eventNum)
{
    sb_cam_t *c;
    pthread_mutex_lock(&sb_lock);
    int32_t st = sb_cam_get(hCam, &c);
    if (!st && (!hEvt || !eventNum)) st = ST_INVALID_PARAMETER;
    if (!st && c->evt) st = ST_ALREADY_OPENED;
    sb_event_t *e = NULL;
    if (!st && !(e = calloc(1, sizeof *e))) st = ST_NO_MEMORY;
    if (!st) {
        sb_init_recursive(&e->cb);
        e->handle = sb_new_handle();
        e->cam = c;
        e->refs = 1;
        e->num = eventNum;
        c->evt = e;
        *hEvt = e->handle;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Evt_Close(uint64_t hEvt)
{
    pthread_mutex_lock(&sb_lock);
    sb_event_t *e;
    int32_t st = evt_get(hEvt, &e);
    if (e) {
        st = ST_SUCCESS;  /* a removed camera's channel is still closed */
        sb_event_close_locked(e);
    }
    pthread_mutex_unlock(&sb_lock);
    if (e) release(e);
    return st;
}

API int32_t _Evt_Activate(uint64_t hEvt, uint32_t eventType, void *fn, uint64_t context)
{
    pthread_mutex_lock(&sb_lock);
    sb_event_t *e;
    int32_t st = evt_get(hEvt, &e);
    if (!st && (eventType >= EV_COUNT || !fn)) st = ST_INVALID_PARAMETER;
    if (!st && e->fn[eventType]) st = ST_ALREADY_ACTIVATED;
    if (!st) {
        e->fn[eventType] = (sb_evt_fn)fn;
        e->ctx[eventType] = context;
    }
    pthread_mutex_unlock(&sb_lock);
    return st;
}

API int32_t _Evt_Deactivate(uint64_t hEvt, uint32_t eventType)
{
    pthread_mutex_lock(&sb_lock);
    sb_event_t *e;
    int32_t st = evt_get(hEvt, &e);
    if (!st && eventType >= EV_COUNT) st = ST_INVALID_PARAMETER;
    if (!st) e->fn[eventType] = NULL;
    if (e) e->refs++;
    pthread_mutex_unlock(&sb_lock);
    if (e) release(e);
    return st;
}
