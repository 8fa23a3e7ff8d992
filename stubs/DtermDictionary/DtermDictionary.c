/*
 * Stand-in for DtermDictionary.dll, the message dictionary that MessageUtil (DataMeeting.Common) calls.
 * It loads a main and a fallback message file, each a UTF-8 text file of "key=text" lines, and
 * looks keys up in the main file first, then in the fallback file. Built by
 * DtermDictionary.csproj into build/libDtermDictionary.so, which Mono finds for
 * DllImport("DtermDictionary.dll").
 */
#define _POSIX_C_SOURCE 200809L
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    char *key;
    char *text;
} Entry;

typedef struct {
    Entry *entries;
    size_t count;
} Dictionary;

static Dictionary mainDictionary;
static Dictionary fallbackDictionary;

static void dictionary_clear(Dictionary *dictionary)
{
    for (size_t i = 0; i < dictionary->count; i++) {
        free(dictionary->entries[i].key);
    }
    free(dictionary->entries);
    dictionary->entries = NULL;
    dictionary->count = 0;
}

/* Reads the file's "key=text" lines; lines without '=' are skipped. Returns 0 on failure. */
static int dictionary_load(Dictionary *dictionary, const char *file)
{
    FILE *stream = fopen(file, "rb");
    if (stream == NULL) {
        return 0;
    }
    char *line = NULL;
    size_t capacity = 0;
    ssize_t length;
    int first = 1;
    while ((length = getline(&line, &capacity, stream)) >= 0) {
        while (length > 0 && (line[length - 1] == '\n' || line[length - 1] == '\r')) {
            line[--length] = '\0';
        }
        char *start = line;
        if (first && strncmp(start, "\xEF\xBB\xBF", 3) == 0) {
            start += 3;
        }
        first = 0;
        char *separator = strchr(start, '=');
        if (separator == NULL) {
            continue;
        }
        Entry *entries = realloc(dictionary->entries, (dictionary->count + 1) * sizeof(Entry));
        char *copy = entries != NULL ? strdup(start) : NULL;
        if (entries != NULL) {
            dictionary->entries = entries;
        }
        if (copy == NULL) {
            break;
        }
        /* key and text share one allocation: "key\0text\0" */
        copy[separator - start] = '\0';
        entries[dictionary->count].key = copy;
        entries[dictionary->count].text = copy + (separator - start) + 1;
        dictionary->count++;
    }
    int complete = !ferror(stream) && feof(stream);
    free(line);
    fclose(stream);
    return complete;
}

static const char *dictionary_find(const Dictionary *dictionary, const char *key)
{
    for (size_t i = 0; i < dictionary->count; i++) {
        if (strcmp(dictionary->entries[i].key, key) == 0) {
            return dictionary->entries[i].text;
        }
    }
    return NULL;
}

static const char *lookup(const char *key)
{
    if (key == NULL) {
        return NULL;
    }
    const char *text = dictionary_find(&mainDictionary, key);
    return text != NULL ? text : dictionary_find(&fallbackDictionary, key);
}

/* Sets the main and the fallback message file. Returns 0 on failure, non-zero on success. */
int CDtermSetDefaultDictionaryFlieA(const char *file, const char *fallback)
{
    dictionary_clear(&mainDictionary);
    dictionary_clear(&fallbackDictionary);
    if (file == NULL || !dictionary_load(&mainDictionary, file)) {
        return 0;
    }
    if (fallback != NULL && !dictionary_load(&fallbackDictionary, fallback)) {
        return 0;
    }
    return 1;
}

/* The text of the key; "" when no message file holds it. The dictionary owns the text. */
const char *CDtermDictLookupA(const char *key)
{
    const char *text = lookup(key);
    return text != NULL ? text : "";
}

/* 1 when a message file holds the key, else 0. */
int CDtermDictIsAvailA(const char *key)
{
    return lookup(key) != NULL ? 1 : 0;
}
