/*
 * Stand-in for the native tngo.dll that Valronor.tngo (001) calls. Built with gcc into
 * libtngo.so; the export names are the ones Tngo.cs imports.
 * The image pair is a lossless run-length codec (not WSQ) behind an 8-byte header that holds
 * the width and the height. The licence call always refuses.
 */
#include <stdint.h>
#include <string.h>

#define SUCCESS 0
#define FAILURE 1
#define LICENSE_PARSER_ERROR -1

static void put32(uint8_t *p, int32_t v) { memcpy(p, &v, 4); }
static int32_t get32(const uint8_t *p) { int32_t v; memcpy(&v, p, 4); return v; }

/* Encodes width*height bytes; the result must fit in width*height bytes, as the caller allocates. */
int32_t aUkOLMnh(const uint8_t *image, int32_t width, int32_t height, int32_t rate, uint8_t *out, int32_t *outSize)
{
    int32_t n = width * height, capacity = n, o = 8, i = 0;
    (void)rate;
    if (image == NULL || out == NULL || width <= 0 || height <= 0 || capacity < 8)
        return FAILURE;
    put32(out, width);
    put32(out + 4, height);
    while (i < n) {
        int32_t run = 1;
        while (i + run < n && run < 128 && image[i + run] == image[i])
            run++;
        if (run >= 3) {
            if (o + 2 > capacity) return FAILURE;
            out[o++] = (uint8_t)(0x80 | (run - 1));
            out[o++] = image[i];
            i += run;
        } else {
            int32_t start = i, len = 0;
            while (i < n && len < 128 && !(i + 2 < n && image[i] == image[i + 1] && image[i] == image[i + 2])) {
                i++;
                len++;
            }
            if (o + 1 + len > capacity) return FAILURE;
            out[o++] = (uint8_t)(len - 1);
            memcpy(out + o, image + start, len);
            o += len;
        }
    }
    *outSize = o;
    return SUCCESS;
}

/* Decodes what aUkOLMnh wrote and reports the image's width and height. */
int32_t UmnuOkwkdu(const uint8_t *data, int32_t size, uint8_t *out, int32_t *width, int32_t *height)
{
    int32_t i = 8, o = 0, n;
    if (data == NULL || out == NULL || size < 8)
        return FAILURE;
    *width = get32(data);
    *height = get32(data + 4);
    n = *width * *height;
    while (i < size) {
        uint8_t control = data[i++];
        int32_t len = (control & 0x7F) + 1;
        if (o + len > n) return FAILURE;
        if (control & 0x80) {
            if (i >= size) return FAILURE;
            memset(out + o, data[i++], len);
        } else {
            if (i + len > size) return FAILURE;
            memcpy(out + o, data + i, len);
            i += len;
        }
        o += len;
    }
    return o == n ? SUCCESS : FAILURE;
}

/* The licence parser: this stand-in holds no licence and refuses every text. */
int32_t lOwKewoH(const char *licenseText, uint32_t *nClients, uint32_t *nRegisters)
{
    (void)licenseText;
    (void)nClients;
    (void)nRegisters;
    return LICENSE_PARSER_ERROR;
}
