/* Stand-in for the registry functions of Windows CE's coredll.dll, built as libcoredll.so so
   that the Registry library runs off the device. Keys and values live in memory and in a plain
   text file named by the environment variable COREDLL_REGISTRY, read at first use and rewritten
   after every change:
       [HKEY_LOCAL_MACHINE\Software\Example]
       "name"="text"                  REG_SZ
       "count"=dword:0000002a         REG_DWORD
       "data"=hex(3):01,02,ff         any other type, as its bytes
   Lines starting with ';' are comments. Key and value names match without regard to case.
   Handles are 32 bits wide and strings UTF-16, as Registry.cs declares them. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <wctype.h>

typedef uint16_t wchar16;

enum { OK = 0, NOT_FOUND = 2, BAD_HANDLE = 6, BAD_PARAM = 87, MORE_DATA = 234, NO_MORE_ITEMS = 259 };
#define ROOT 0x80000000u

typedef struct Value { wchar16 *name; uint32_t type, len; unsigned char *data; struct Value *next; } Value;
typedef struct Key { wchar16 *name; struct Key *parent, *children, *next; Value *values; } Key;

static const char *root_names[4] = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS" };
static Key roots[4];
static Key **handles;
static uint32_t handle_count;
static int loaded;

static size_t wlen(const wchar16 *s) { size_t n = 0; while (s && s[n]) n++; return n; }

static wchar16 *wdup(const wchar16 *s, size_t n)
{
	wchar16 *d = malloc((n + 1) * 2);
	if (n) memcpy(d, s, n * 2);
	d[n] = 0;
	return d;
}

/* Whether the name a equals the n units at b, without regard to case. */
static int same(const wchar16 *a, const wchar16 *b, size_t n)
{
	size_t i;
	for (i = 0; i < n; i++)
		if (!a[i] || towlower(a[i]) != towlower(b[i])) return 0;
	return !a[n];
}

/* Writes n UTF-16 units as UTF-8; quoted text escapes '\\', '"' and line breaks. */
static void put_utf8(FILE *f, const wchar16 *s, size_t n, int quoted)
{
	size_t i;
	for (i = 0; i < n; i++) {
		uint32_t c = s[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
		if (quoted && c == '\n') { fputs("\\n", f); continue; }
		if (quoted && (c == '\\' || c == '"')) fputc('\\', f);
		if (c < 0x80) fputc(c, f);
		else if (c < 0x800) fprintf(f, "%c%c", 0xC0 | c >> 6, 0x80 | (c & 63));
		else if (c < 0x10000) fprintf(f, "%c%c%c", 0xE0 | c >> 12, 0x80 | (c >> 6 & 63), 0x80 | (c & 63));
		else fprintf(f, "%c%c%c%c", 0xF0 | c >> 18, 0x80 | (c >> 12 & 63), 0x80 | (c >> 6 & 63), 0x80 | (c & 63));
	}
}

/* Reads UTF-8 from *p up to one of the stop characters into UTF-16; returns the units read. */
static size_t get_utf8(const char **p, wchar16 *out, const char *stops, int quoted)
{
	const unsigned char *s = (const unsigned char *)*p;
	size_t n = 0;
	while (*s && !strchr(stops, *s)) {
		uint32_t c = *s++;
		if (quoted && c == '\\' && *s) { c = *s++; if (c == 'n') c = '\n'; }
		else if (c >= 0xF0) { c = (c & 7) << 18 | (s[0] & 63) << 12 | (s[1] & 63) << 6 | (s[2] & 63); s += 3; }
		else if (c >= 0xE0) { c = (c & 15) << 12 | (s[0] & 63) << 6 | (s[1] & 63); s += 2; }
		else if (c >= 0xC0) { c = (c & 31) << 6 | (s[0] & 63); s += 1; }
		if (c >= 0x10000) { c -= 0x10000; out[n++] = 0xD800 | c >> 10; c = 0xDC00 | (c & 0x3FF); }
		out[n++] = c;
	}
	*p = (const char *)s;
	return n;
}

static Key *child(Key *k, const wchar16 *name, size_t n, int create, int *created)
{
	Key *c, **at;
	for (at = &k->children; (c = *at); at = &c->next)
		if (same(c->name, name, n)) return c;
	if (!create) return NULL;
	c = *at = calloc(1, sizeof *c);
	c->name = wdup(name, n);
	c->parent = k;
	if (created) *created = 1;
	return c;
}

/* Follows a path of names split by '\\' from k; NULL where a key is missing and create is 0. */
static Key *walk(Key *k, const wchar16 *path, int create, int *created)
{
	while (k && path && *path) {
		const wchar16 *end = path;
		while (*end && *end != '\\') end++;
		if (end > path) k = child(k, path, end - path, create, created);
		path = *end ? end + 1 : end;
	}
	return k;
}

/* The link that holds the value of that name, or the list's end where there is none. */
static Value **find_value(Key *k, const wchar16 *name)
{
	Value **at;
	for (at = &k->values; *at; at = &(*at)->next)
		if (same((*at)->name, name, wlen(name))) break;
	return at;
}

static void set_value(Key *k, const wchar16 *name, uint32_t type, const unsigned char *data, uint32_t len)
{
	Value **at = find_value(k, name), *v = *at;
	if (!v) { v = *at = calloc(1, sizeof *v); v->name = wdup(name, wlen(name)); }
	free(v->data);
	v->data = malloc(len + 1);
	if (len) memcpy(v->data, data, len);
	v->type = type;
	v->len = len;
}

static void free_value(Value *v) { free(v->name); free(v->data); free(v); }

static void free_key(Key *k)
{
	Key *c, *next;
	Value *v, *vnext;
	uint32_t i;
	for (c = k->children; c; c = next) { next = c->next; free_key(c); }
	for (v = k->values; v; v = vnext) { vnext = v->next; free_value(v); }
	for (i = 0; i < handle_count; i++)
		if (handles[i] == k) handles[i] = NULL;
	free(k->name);
	free(k);
}

static void load(void)
{
	const char *path = getenv("COREDLL_REGISTRY");
	char *line = NULL;
	size_t cap = 0;
	ssize_t got;
	Key *k = NULL;
	FILE *f;
	if (loaded) return;
	loaded = 1;
	if (!path || !(f = fopen(path, "r"))) return;
	while ((got = getline(&line, &cap, f)) > 0) {
		const char *p = line;
		wchar16 *name = malloc(got * 2 + 2);
		unsigned char *data = malloc(got * 2 + 4);
		unsigned int type, dword, len, i, n;
		line[strcspn(line, "\r\n")] = 0;
		if (*p == '[') {
			n = strcspn(++p, "\\]");
			for (k = NULL, i = 0; i < 4; i++)
				if (!strncasecmp(p, root_names[i], n) && !root_names[i][n]) k = &roots[i];
			for (p += n; k && *p == '\\'; ) {
				p++;
				n = get_utf8(&p, name, "\\]", 0);
				k = child(k, name, n, 1, NULL);
			}
		} else if (*p == '"' && k) {
			p++;
			name[get_utf8(&p, name, "\"", 1)] = 0;
			if (!strncmp(p, "\"=\"", 3)) {
				p += 3;
				len = get_utf8(&p, (wchar16 *)data, "\"", 1) * 2;
				data[len] = data[len + 1] = 0;
				set_value(k, name, 1, data, len + 2);
			} else if (sscanf(p, "\"=dword:%x", &dword) == 1) {
				memcpy(data, &dword, 4);
				set_value(k, name, 4, data, 4);
			} else if (sscanf(p, "\"=hex(%u):", &type) == 1) {
				for (p = strchr(p, ':') + 1, len = 0; sscanf(p, "%2hhx", &data[len]) == 1; len++)
					p += p[2] == ',' ? 3 : 2;
				set_value(k, name, type, data, len);
			}
		}
		free(name);
		free(data);
	}
	free(line);
	fclose(f);
}

static void write_path(FILE *f, Key *k)
{
	if (!k->parent) { fputs(root_names[k - roots], f); return; }
	write_path(f, k->parent);
	fputc('\\', f);
	put_utf8(f, k->name, wlen(k->name), 0);
}

static void save_key(FILE *f, Key *k)
{
	Value *v;
	Key *c;
	uint32_t i, dword;
	if (k->parent || k->values) { fputc('[', f); write_path(f, k); fputs("]\n", f); }
	for (v = k->values; v; v = v->next) {
		const wchar16 *text = (const wchar16 *)v->data;
		fputc('"', f);
		put_utf8(f, v->name, wlen(v->name), 1);
		fputs("\"=", f);
		if (v->type == 1 && v->len >= 2 && v->len % 2 == 0 && !text[v->len / 2 - 1] && wlen(text) == v->len / 2 - 1) {
			fputc('"', f);
			put_utf8(f, text, v->len / 2 - 1, 1);
			fputc('"', f);
		} else if (v->type == 4 && v->len == 4) {
			memcpy(&dword, v->data, 4);
			fprintf(f, "dword:%08x", dword);
		} else {
			fprintf(f, "hex(%u):", v->type);
			for (i = 0; i < v->len; i++) fprintf(f, i ? ",%02x" : "%02x", v->data[i]);
		}
		fputc('\n', f);
	}
	for (c = k->children; c; c = c->next) save_key(f, c);
}

static void save(void)
{
	const char *path = getenv("COREDLL_REGISTRY");
	FILE *f;
	int i;
	if (!path || !(f = fopen(path, "w"))) return;
	for (i = 0; i < 4; i++) save_key(f, &roots[i]);
	fclose(f);
}

static Key *key_of(uint32_t h)
{
	load();
	if (h >= ROOT && h < ROOT + 4) return &roots[h - ROOT];
	return h && h <= handle_count ? handles[h - 1] : NULL;
}

static uint32_t new_handle(Key *k)
{
	uint32_t i;
	for (i = 0; i < handle_count && handles[i]; i++) ;
	if (i == handle_count) handles = realloc(handles, ++handle_count * sizeof *handles);
	handles[i] = k;
	return i + 1;
}

static int32_t copy_name(const wchar16 *s, wchar16 *out, int32_t *len)
{
	int32_t n = wlen(s);
	if (n >= *len) return MORE_DATA;
	memcpy(out, s, (n + 1) * 2);
	*len = n;
	return OK;
}

int32_t RegOpenKeyEx(uint32_t hKey, const wchar16 *subKey, int32_t options, int32_t sam, uint32_t *result)
{
	Key *k = key_of(hKey);
	if (!k) return BAD_HANDLE;
	if (!(k = walk(k, subKey, 0, NULL))) return NOT_FOUND;
	*result = new_handle(k);
	return OK;
}

int32_t RegCreateKeyEx(uint32_t hKey, const wchar16 *subKey, int32_t reserved, const wchar16 *cls,
	int32_t options, int32_t sam, void *security, uint32_t *result, int32_t *disposition)
{
	Key *k = key_of(hKey);
	int created = 0;
	if (!k) return BAD_HANDLE;
	k = walk(k, subKey, 1, &created);
	*result = new_handle(k);
	*disposition = created ? 1 : 2;
	if (created) save();
	return OK;
}

int32_t RegEnumKeyEx(uint32_t hKey, int32_t index, wchar16 *name, int32_t *nameLen, int32_t reserved,
	unsigned char *cls, int32_t classLen, int32_t fileTime)
{
	Key *k = key_of(hKey);
	if (!k) return BAD_HANDLE;
	for (k = k->children; k && index > 0; index--) k = k->next;
	return k ? copy_name(k->name, name, nameLen) : NO_MORE_ITEMS;
}

int32_t RegEnumValue(uint32_t hKey, int32_t index, wchar16 *name, int32_t *nameLen, int32_t reserved,
	int32_t type, unsigned char *data, int32_t dataLen)
{
	Key *k = key_of(hKey);
	Value *v;
	if (!k) return BAD_HANDLE;
	for (v = k->values; v && index > 0; index--) v = v->next;
	return v ? copy_name(v->name, name, nameLen) : NO_MORE_ITEMS;
}

int32_t RegQueryInfoKey(uint32_t hKey, wchar16 *cls, int32_t *clsLen, int32_t reserved, int32_t *subKeys,
	int32_t *maxSubKeyLen, int32_t *maxClassLen, int32_t *values, int32_t *maxValueNameLen,
	int32_t *maxValueLen, int32_t security, int32_t lastWrite)
{
	Key *k = key_of(hKey), *c;
	Value *v;
	if (!k) return BAD_HANDLE;
	if (*clsLen > 0) cls[0] = 0;
	*clsLen = *subKeys = *maxSubKeyLen = *maxClassLen = *values = *maxValueNameLen = *maxValueLen = 0;
	for (c = k->children; c; c = c->next, ++*subKeys)
		if ((int32_t)wlen(c->name) > *maxSubKeyLen) *maxSubKeyLen = wlen(c->name);
	for (v = k->values; v; v = v->next, ++*values) {
		if ((int32_t)wlen(v->name) > *maxValueNameLen) *maxValueNameLen = wlen(v->name);
		if ((int32_t)v->len > *maxValueLen) *maxValueLen = v->len;
	}
	return OK;
}

int32_t RegQueryValueEx(uint32_t hKey, const wchar16 *name, int32_t reserved, uint32_t *type,
	unsigned char *data, int32_t *len)
{
	Key *k = key_of(hKey);
	Value *v;
	if (!k) return BAD_HANDLE;
	if (!(v = *find_value(k, name))) return NOT_FOUND;
	*type = v->type;
	if (data && *len < (int32_t)v->len) { *len = v->len; return MORE_DATA; }
	if (data) memcpy(data, v->data, v->len);
	*len = v->len;
	return OK;
}

int32_t RegSetValueExW(uint32_t hKey, const wchar16 *name, int32_t reserved, uint32_t type,
	const unsigned char *data, int32_t len)
{
	Key *k = key_of(hKey);
	if (!k) return BAD_HANDLE;
	set_value(k, name, type, data, len);
	save();
	return OK;
}

int32_t RegCloseKey(uint32_t hKey)
{
	if (hKey >= ROOT && hKey < ROOT + 4) return OK;
	if (!hKey || hKey > handle_count || !handles[hKey - 1]) return BAD_HANDLE;
	handles[hKey - 1] = NULL;
	return OK;
}

int32_t RegDeleteKey(uint32_t hKey, const wchar16 *subKey)
{
	Key *k = key_of(hKey), **at;
	if (!k) return BAD_HANDLE;
	if (!(k = walk(k, subKey, 0, NULL))) return NOT_FOUND;
	if (!k->parent) return BAD_PARAM;
	for (at = &k->parent->children; *at != k; at = &(*at)->next) ;
	*at = k->next;
	free_key(k);
	save();
	return OK;
}

int32_t RegDeleteValue(uint32_t hKey, const wchar16 *name)
{
	Key *k = key_of(hKey);
	Value **at, *v;
	if (!k) return BAD_HANDLE;
	if (!(v = *(at = find_value(k, name)))) return NOT_FOUND;
	*at = v->next;
	free_value(v);
	save();
	return OK;
}
