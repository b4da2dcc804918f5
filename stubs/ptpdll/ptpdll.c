/*
 * Stand-in for the native camera library PtpDll.dll and for the Canon PowerShot camera behind it:
 * neither the device driver nor a camera can be had here. It answers the calls that the program's
 * PtpDll class makes, with cameras whose state lives as long as the process.
 *
 * PTPDLL_DEVICES names a text file with one connected camera a line, "<device id> <device name>".
 * It is read again at each call, so adding or removing a line plugs or unplugs a camera.
 * PTPDLL_KEYS names a file that, when it exists at an event poll, holds the number of the camera
 * buttons pressed (Const.PSmButtons); it is removed once read.
 *
 * Build: gcc -shared -fPIC -o libPtpDll.so ptpdll.c -lpthread
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NAME_SIZE 256
#define MAX_DEVICES 16
#define PROPERTY_COUNT 1024
#define FRAME_WIDTH 720
#define FRAME_HEIGHT 240
#define FRAME_SIZE (FRAME_WIDTH * FRAME_HEIGHT * 6 / 4)
#define PICTURE_WIDTH 640
#define PICTURE_HEIGHT 480

#define RESPONSE_OK 0x2001
#define RESPONSE_GENERAL_ERROR 0x2005
#define PSM_COMMAND 0x9999
#define CHDK_GET_MEMORY 1
#define CHDK_GET_VIDEO_SETTINGS 11
#define PSM_GET_PROPERTY 0x81
#define PSM_SET_PROPERTY 0x82
#define PSM_GET_ZOOM 0x83
#define PSM_SET_ZOOM 0x84
#define PSM_GET_PSM_VERSION 0x91
#define PSM_GET_CAM_VERSION 0x92
#define PSM_SHOOT 0x93
#define PSM_UPDATE_AEAF 0x94
#define PSM_GET_EVENTS 0x95

#define EVENT_SHOOT_STARTED 1
#define EVENT_SHOOT_FINISHED 2
#define EVENT_ZOOM_FINISHED 8
#define EVENT_KEYS_CHANGED 16
#define BUTTON_ZOOM_IN 64
#define BUTTON_ZOOM_OUT 128

typedef struct
{
	char deviceID[NAME_SIZE];
	char deviceName[NAME_SIZE];
} DeviceInfo;

typedef struct Camera
{
	char id[NAME_SIZE];
	int32_t properties[PROPERTY_COUNT];
	int zoom;
	int maxZoom;
	uint32_t events;
	uint32_t buttons;
	/* Event polls until the shot under way is finished; 0 when there is none. */
	int shotPolls;
	/* The scene of the latest picture, while there is one. */
	int hasPicture;
	unsigned pictureFrame;
	int pictureZoom;
	unsigned frame;
	struct Camera *next;
} Camera;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static DeviceInfo listed[MAX_DEVICES];
static int listedCount;
static Camera *cameras;
static int manager;
static uint8_t frameBuffer[FRAME_SIZE];

/* Reads the devices file into list; no file, no camera. */
static int readDevices(DeviceInfo *list)
{
	const char *path = getenv("PTPDLL_DEVICES");
	FILE *f = (path != NULL) ? fopen(path, "r") : NULL;
	char line[2 * NAME_SIZE];
	int count = 0;
	if (f == NULL)
	{
		return 0;
	}
	while (count < MAX_DEVICES && fgets(line, sizeof line, f) != NULL)
	{
		char *name;
		line[strcspn(line, "\r\n")] = 0;
		name = strchr(line, ' ');
		if (name == NULL)
		{
			continue;
		}
		*name++ = 0;
		snprintf(list[count].deviceID, NAME_SIZE, "%s", line);
		snprintf(list[count].deviceName, NAME_SIZE, "%s", name);
		count++;
	}
	fclose(f);
	return count;
}

static const DeviceInfo *findDevice(const DeviceInfo *list, int count, const char *id)
{
	int i;
	for (i = 0; i < count; i++)
	{
		if (strcmp(list[i].deviceID, id) == 0)
		{
			return &list[i];
		}
	}
	return NULL;
}

static int isConnected(const Camera *camera)
{
	DeviceInfo list[MAX_DEVICES];
	int count = readDevices(list);
	return camera != NULL && findDevice(list, count, camera->id) != NULL;
}

/* Copies what fits of size bytes into the caller's buffer. */
static void put(uint8_t *data, uint32_t dataSize, const void *value, uint32_t size)
{
	if (data != NULL)
	{
		memcpy(data, value, (size < dataSize) ? size : dataSize);
	}
}

/* The scene in front of the lens, at a point of the live frame: a chequered board in changing
   colours that drifts from frame to frame and grows with the zoom. */
static void scene(unsigned frame, int zoom, int x, int y, int *luma, int *u, int *v)
{
	int cell = 20 + 5 * zoom;
	int column = (x * 4 / 9 - 160 + (int)(frame % 1000) * 2 + 1000 * cell) / cell;
	int row = (y - 120 + 1000 * cell) / cell;
	*luma = ((column + row) & 1) ? 190 : 70;
	*u = (column % 4) * 32 - 48;
	*v = (row % 4) * 32 - 48;
}

static uint8_t clip(int x)
{
	return (uint8_t)((x < 0) ? 0 : (x > 255) ? 255 : x);
}

/* One frame in the camera's layout: 6 bytes for 4 pixels, U Y V Y Y Y, U and V signed. */
static void makeFrame(const Camera *camera)
{
	uint8_t *p = frameBuffer;
	int x, y, i;
	for (y = 0; y < FRAME_HEIGHT; y++)
	{
		for (x = 0; x < FRAME_WIDTH; x += 4)
		{
			for (i = 0; i < 4; i++)
			{
				int luma, u, v;
				scene(camera->frame, camera->zoom, x + i, y, &luma, &u, &v);
				if (i == 0)
				{
					/* The four pixels share the first one's chroma. */
					p[0] = (uint8_t)(int8_t)u;
					p[2] = (uint8_t)(int8_t)v;
				}
				p[(i == 0) ? 1 : i + 2] = (uint8_t)luma;
			}
			p += 6;
		}
	}
}

static void putWord(uint8_t *p, uint32_t value, int size)
{
	int i;
	for (i = 0; i < size; i++)
	{
		p[i] = (uint8_t)(value >> (8 * i));
	}
}

/* The latest picture as a 24-bit BMP of the scene it was taken of. */
static int writePicture(const Camera *camera, const char *path)
{
	uint8_t header[54] = { 'B', 'M' };
	uint8_t row[PICTURE_WIDTH * 3];
	FILE *f = fopen(path, "wb");
	int x, y;
	if (f == NULL)
	{
		return 0;
	}
	putWord(header + 2, sizeof header + sizeof row * PICTURE_HEIGHT, 4);
	putWord(header + 10, sizeof header, 4);
	putWord(header + 14, 40, 4);
	putWord(header + 18, PICTURE_WIDTH, 4);
	putWord(header + 22, PICTURE_HEIGHT, 4);
	putWord(header + 26, 1, 2);
	putWord(header + 28, 24, 2);
	putWord(header + 34, sizeof row * PICTURE_HEIGHT, 4);
	fwrite(header, sizeof header, 1, f);
	for (y = PICTURE_HEIGHT - 1; y >= 0; y--)
	{
		for (x = 0; x < PICTURE_WIDTH; x++)
		{
			int luma, u, v;
			scene(camera->pictureFrame, camera->pictureZoom, x * FRAME_WIDTH / PICTURE_WIDTH,
				y * FRAME_HEIGHT / PICTURE_HEIGHT, &luma, &u, &v);
			row[3 * x] = clip(luma + u * 7258 / 4096);
			row[3 * x + 1] = clip(luma - (u * 1411 + v * 2925) / 4096);
			row[3 * x + 2] = clip(luma + v * 5743 / 4096);
		}
		fwrite(row, sizeof row, 1, f);
	}
	return fclose(f) == 0;
}

static void setZoom(Camera *camera, int position)
{
	camera->zoom = (position < 0) ? 0 : (position > camera->maxZoom) ? camera->maxZoom : position;
	fprintf(stderr, "ptpdll: %s zoom %d\n", camera->id, camera->zoom);
}

/* The events since the last poll, with any buttons pressed through the keys file. */
static void pollEvents(Camera *camera, uint32_t *words)
{
	const char *keys = getenv("PTPDLL_KEYS");
	FILE *f = (keys != NULL) ? fopen(keys, "r") : NULL;
	if (f != NULL)
	{
		unsigned pressed = 0;
		if (fscanf(f, "%u", &pressed) != 1)
		{
			pressed = 0;
		}
		fclose(f);
		remove(keys);
		camera->buttons |= pressed;
		camera->events |= EVENT_KEYS_CHANGED;
		if (pressed & BUTTON_ZOOM_IN)
		{
			setZoom(camera, camera->zoom + 1);
		}
		if (pressed & BUTTON_ZOOM_OUT)
		{
			setZoom(camera, camera->zoom - 1);
		}
	}
	if (camera->shotPolls > 0 && --camera->shotPolls == 0)
	{
		camera->events |= EVENT_SHOOT_FINISHED;
		camera->hasPicture = 1;
	}
	words[0] = camera->events;
	words[1] = camera->buttons;
	camera->events = 0;
	camera->buttons = 0;
}

static int psmCommand(Camera *camera, const uint32_t *params, uint32_t paramCount, uint8_t *data,
	uint32_t dataSize)
{
	static const char psmVersion[] = "PSm 1.3";
	static const char camVersion[] = "GM1.00E";
	uint32_t words[4];
	switch (params[0])
	{
		case PSM_GET_PROPERTY:
			if (paramCount < 2 || params[1] >= PROPERTY_COUNT)
			{
				return 0;
			}
			put(data, dataSize, &camera->properties[params[1]], 4);
			return 1;
		case PSM_SET_PROPERTY:
			if (paramCount < 3 || params[1] >= PROPERTY_COUNT)
			{
				return 0;
			}
			camera->properties[params[1]] = (int32_t)params[2];
			fprintf(stderr, "ptpdll: %s property %u = %d\n", camera->id, params[1], (int32_t)params[2]);
			return 1;
		case PSM_GET_ZOOM:
			put(data, dataSize, &camera->zoom, 4);
			return 1;
		case PSM_SET_ZOOM:
			if (paramCount < 2)
			{
				return 0;
			}
			setZoom(camera, (int)params[1]);
			camera->events |= EVENT_ZOOM_FINISHED;
			return 1;
		case PSM_GET_PSM_VERSION:
			put(data, dataSize, psmVersion, sizeof psmVersion);
			return 1;
		case PSM_GET_CAM_VERSION:
			put(data, dataSize, camVersion, sizeof camVersion);
			return 1;
		case PSM_SHOOT:
			camera->events |= EVENT_SHOOT_STARTED;
			camera->shotPolls = 2;
			camera->pictureFrame = camera->frame;
			camera->pictureZoom = camera->zoom;
			fprintf(stderr, "ptpdll: %s shot\n", camera->id);
			return 1;
		case PSM_UPDATE_AEAF:
			return 1;
		case PSM_GET_EVENTS:
			pollEvents(camera, words);
			put(data, dataSize, words, 8);
			return 1;
		case CHDK_GET_MEMORY:
			if (paramCount < 3)
			{
				return 0;
			}
			makeFrame(camera);
			camera->frame++;
			put(data, (params[2] < dataSize) ? params[2] : dataSize, frameBuffer, FRAME_SIZE);
			return 1;
		case CHDK_GET_VIDEO_SETTINGS:
			words[0] = FRAME_WIDTH;
			words[1] = FRAME_HEIGHT;
			words[2] = FRAME_WIDTH;
			words[3] = FRAME_HEIGHT;
			put(data, dataSize, words, sizeof words);
			return 1;
		default:
			return 0;
	}
}

void *MgrGetDeviceMgr(void)
{
	return &manager;
}

int MgrGetDevListLength(void *mgr)
{
	pthread_mutex_lock(&lock);
	listedCount = readDevices(listed);
	pthread_mutex_unlock(&lock);
	return listedCount;
}

int MgrGetDevInfo(void *mgr, int index, DeviceInfo *info)
{
	int found;
	pthread_mutex_lock(&lock);
	found = index >= 0 && index < listedCount;
	if (found)
	{
		*info = listed[index];
	}
	pthread_mutex_unlock(&lock);
	return found;
}

/* A camera keeps its state for the life of the process, so opening it again sees what was set. */
Camera *DevOpenDevice(DeviceInfo *info)
{
	DeviceInfo list[MAX_DEVICES];
	const DeviceInfo *device;
	Camera *camera;
	pthread_mutex_lock(&lock);
	device = findDevice(list, readDevices(list), info->deviceID);
	for (camera = cameras; device != NULL && camera != NULL; camera = camera->next)
	{
		if (strcmp(camera->id, device->deviceID) == 0)
		{
			break;
		}
	}
	if (device != NULL && camera == NULL)
	{
		camera = calloc(1, sizeof *camera);
		snprintf(camera->id, NAME_SIZE, "%s", device->deviceID);
		camera->maxZoom = (strstr(device->deviceName, "SX") != NULL) ? 12 : 6;
		camera->next = cameras;
		cameras = camera;
	}
	pthread_mutex_unlock(&lock);
	return camera;
}

int DevPtpAction(Camera *camera, int direction, uint16_t operation, const uint32_t *params,
	uint32_t paramCount, const uint8_t *sendData, uint32_t sendSize, uint16_t *response,
	uint32_t *respParams, uint8_t *data, uint32_t dataSize)
{
	int ok;
	pthread_mutex_lock(&lock);
	ok = operation == PSM_COMMAND && params != NULL && paramCount > 0 && isConnected(camera)
		&& psmCommand(camera, params, paramCount, data, dataSize);
	pthread_mutex_unlock(&lock);
	*response = ok ? RESPONSE_OK : RESPONSE_GENERAL_ERROR;
	if (respParams != NULL)
	{
		memset(respParams, 0, 5 * sizeof *respParams);
	}
	return ok;
}

int DevDownloadAndRemoveLatestFile(Camera *camera, const char *path)
{
	int ok;
	pthread_mutex_lock(&lock);
	ok = isConnected(camera) && camera->hasPicture && writePicture(camera, path);
	if (ok)
	{
		camera->hasPicture = 0;
		fprintf(stderr, "ptpdll: %s picture downloaded to %s\n", camera->id, path);
	}
	pthread_mutex_unlock(&lock);
	return ok;
}
