/* Stand-in for the native HID library through which VBJSFrm drives a 16-key USB device
 * (vendor id 1523, product id 625); neither the library nor the device is on this machine.
 * It plays one such device:
 *   HID_STANDIN_KEYS names a text file that exists while the device is plugged in and holds the
 *   current read report from byte 1 on, as whitespace-separated hex bytes (bytes 1 to 4: the
 *   four key columns, bit n set while the key in row n is down);
 *   HID_STANDIN_LOG names a file to which every write, close and cleanup appends one line. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define VENDOR_ID 1523
#define PRODUCT_ID 625
#define INTERFACES 2
#define READ_LENGTH 12
#define WRITE_LENGTH 9
#define UNIT_ID_BYTE 10
#define OK 0
#define NO_NEW_DATA 1
#define BAD_HANDLE 2
#define DEVICE_GONE 307

/* The device's interfaces: usage and usage page; the handle is the index plus one. */
static const int usages[INTERFACES][2] = { { 6, 1 }, { 1, 12 } };
static int opened[INTERFACES];
static int has_last[INTERFACES];
static unsigned char last[INTERFACES][READ_LENGTH];
static unsigned char unit_id;

static int plugged(void)
{
	const char *path = getenv("HID_STANDIN_KEYS");
	FILE *file = path ? fopen(path, "r") : NULL;
	if (file == NULL)
		return 0;
	fclose(file);
	return 1;
}

static int valid(int hnd)
{
	return hnd >= 1 && hnd <= INTERFACES;
}

static void log_line(const char *text)
{
	const char *path = getenv("HID_STANDIN_LOG");
	FILE *file = path ? fopen(path, "a") : NULL;
	if (file == NULL)
		return;
	fprintf(file, "%s\n", text);
	fclose(file);
}

int EnumeratePIE(int vid, int *info, int *count)
{
	*count = 0;
	if (vid != VENDOR_ID || !plugged())
		return OK;
	for (int i = 0; i < INTERFACES; i++) {
		info[4 * i] = PRODUCT_ID;
		info[4 * i + 1] = usages[i][0];
		info[4 * i + 2] = usages[i][1];
		info[4 * i + 3] = i + 1;
	}
	*count = INTERFACES;
	return OK;
}

int SetupInterface(int hnd)
{
	if (!valid(hnd) || !plugged())
		return BAD_HANDLE;
	opened[hnd - 1] = 1;
	has_last[hnd - 1] = 0;
	return OK;
}

int GetReadLength(int hnd)
{
	return valid(hnd) ? READ_LENGTH : 0;
}

int ReadData(int hnd, unsigned char *data)
{
	unsigned char report[READ_LENGTH] = { 0 };
	unsigned int value;
	const char *path = getenv("HID_STANDIN_KEYS");
	FILE *file;
	if (!valid(hnd) || !opened[hnd - 1])
		return BAD_HANDLE;
	file = path ? fopen(path, "r") : NULL;
	if (file == NULL)
		return DEVICE_GONE;
	for (int i = 1; i < READ_LENGTH && fscanf(file, "%x", &value) == 1; i++)
		report[i] = (unsigned char)value;
	fclose(file);
	report[UNIT_ID_BYTE] = unit_id;
	if (has_last[hnd - 1] && memcmp(report, last[hnd - 1], READ_LENGTH) == 0)
		return NO_NEW_DATA;
	memcpy(last[hnd - 1], report, READ_LENGTH);
	has_last[hnd - 1] = 1;
	memcpy(data, report, READ_LENGTH);
	return OK;
}

int WriteData(int hnd, unsigned char *data)
{
	char line[3 * WRITE_LENGTH + 1];
	if (!valid(hnd) || !opened[hnd - 1])
		return BAD_HANDLE;
	for (int i = 0; i < WRITE_LENGTH; i++)
		sprintf(line + 3 * i, "%02X ", data[i]);
	line[3 * WRITE_LENGTH - 1] = '\0';
	log_line(line);
	if (data[WRITE_LENGTH - 1] == 16)
		unit_id = data[7];
	return OK;
}

static void close_handle(const char *what, int hnd)
{
	char line[32];
	if (valid(hnd))
		opened[hnd - 1] = 0;
	sprintf(line, "%s %d", what, hnd);
	log_line(line);
}

void CloseInterface(int hnd)
{
	close_handle("close", hnd);
}

void CleanupInterface(int hnd)
{
	close_handle("cleanup", hnd);
}
