/*
 * Stand-in for the native analyzer library NXFileAnalyzer.dll, which can't be had here. It
 * exports the entry points that src/Native/NXFileAnalyzerNative.cs imports and reads the whole
 * file it is given, but knows no document format: on success its JSON reports the file's length
 * as one entry of unknown content. Built as a shared object by the test project.
 */
#include <errno.h>
#include <fcntl.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* The ErrorCode values of NXFileAnalyzerNative.cs. */
enum { SUCCESS = 0, INVALID_HANDLE = 1, ANALYSIS_FAILED = 2, FILE_NOT_FOUND = 3, ACCESS_DENIED = 4 };

/* What a handle points to: the code, and the JSON on success or else the error message. */
struct result {
    int code;
    char *text;
};

void InitAnalyzer(void) {}

void ShutdownAnalyzer(void) {}

static char *utf16_to_utf8(const uint16_t *path) {
    size_t units = 0;
    while (path[units]) {
        units++;
    }
    size_t in_left = units * 2, out_left = units * 3 + 1;
    char *in = (char *)path, *utf8 = calloc(out_left, 1), *out = utf8;
    iconv_t converter = iconv_open("UTF-8", "UTF-16LE");
    iconv(converter, &in, &in_left, &out, &out_left);
    iconv_close(converter);
    return utf8;
}

static int code_for_errno(int error) {
    switch (error) {
    case ENOENT:
    case ENOTDIR:
        return FILE_NOT_FOUND;
    case EACCES:
    case EPERM:
        return ACCESS_DENIED;
    default:
        return ANALYSIS_FAILED;
    }
}

uint64_t AnalyzeFile(const uint16_t *path) {
    struct result *result = malloc(sizeof *result);
    char *utf8 = utf16_to_utf8(path);
    int fd = open(utf8, O_RDONLY);
    long long size = 0;
    ssize_t n = fd < 0 ? -1 : 0;
    char buffer[65536];
    while (fd >= 0 && (n = read(fd, buffer, sizeof buffer)) > 0) {
        size += n;
    }
    int error = errno;
    free(utf8);
    if (fd >= 0) {
        close(fd);
    }
    if (n < 0) {
        result->code = code_for_errno(error);
        result->text = strdup(strerror(error));
    } else {
        result->code = SUCCESS;
        result->text = malloc(96);
        snprintf(result->text, 96, "{\"sizes\":[{\"type\":\"summary\",\"name\":\"other\",\"size\":%lld}]}", size);
    }
    return (uint64_t)(uintptr_t)result;
}

int GetAnalysisResult(uint64_t handle) {
    return handle ? ((struct result *)(uintptr_t)handle)->code : INVALID_HANDLE;
}

/* The JSON on success, the message on failure, else nothing. With a null buffer, the text's
 * length in bytes without a NUL; else the bytes copied. */
static size_t copy_text(uint64_t handle, int success, char *buffer, size_t size) {
    struct result *result = (struct result *)(uintptr_t)handle;
    const char *text = result && (result->code == SUCCESS) == success ? result->text : "";
    size_t length = strlen(text);
    if (!buffer) {
        return length;
    }
    length = length < size ? length : size;
    memcpy(buffer, text, length);
    return length;
}

size_t GetAnalysisErrorMessage(uint64_t handle, char *buffer, size_t size) {
    return copy_text(handle, 0, buffer, size);
}

size_t GetAnalysisJson(uint64_t handle, char *buffer, size_t size) {
    return copy_text(handle, 1, buffer, size);
}

void FreeAnalysisResult(uint64_t handle) {
    struct result *result = (struct result *)(uintptr_t)handle;
    if (result) {
        free(result->text);
        free(result);
    }
}
