/*
 * Stand-in for the registry calls of Windows' advapi32.dll (used by Registry64), built as
 * libadvapi32.so. It works on the store of Mono's Microsoft.Win32.Registry: a folder per key,
 * names lower-cased, the values of a key in its values.xml, so that both ways of reaching the
 * registry see one registry. HKEY_LOCAL_MACHINE is <store>/LocalMachine and HKEY_CURRENT_USER
 * ~/.mono/registry/CurrentUser; <store> is MONO_REGISTRY_PATH or /etc/mono/registry.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_MORE_DATA 234
#define REG_SZ 1
#define REG_DWORD 4

typedef struct { char path[4096]; } Key;

static int root_path(intptr_t hkey, char *out, size_t size)
{
	const char *store = getenv("MONO_REGISTRY_PATH");
	switch ((uint32_t)hkey) {
	case 0x80000002u:
		snprintf(out, size, "%s/LocalMachine", store ? store : "/etc/mono/registry");
		return 1;
	case 0x80000001u:
		snprintf(out, size, "%s/.mono/registry/CurrentUser", getenv("HOME") ? getenv("HOME") : "");
		return 1;
	default:
		return 0;
	}
}

static int is_root(intptr_t hkey)
{
	return (uint32_t)hkey == 0x80000001u || (uint32_t)hkey == 0x80000002u;
}

/* The folder of hkey's subkey: a predefined handle or an open Key, then each lower-cased part. */
static int key_path(intptr_t hkey, const char *subkey, char *out, size_t size)
{
	const char *p = subkey ? subkey : "";
	size_t n;
	if (!root_path(hkey, out, size)) {
		if (hkey == 0) return 0;
		snprintf(out, size, "%s", ((Key *)hkey)->path);
	}
	n = strlen(out);
	while (*p) {
		if (*p == '\\') { p++; continue; }
		if (n + 2 >= size) return 0;
		out[n++] = '/';
		while (*p && *p != '\\' && n + 1 < size) out[n++] = (char)tolower((unsigned char)*p++);
		out[n] = 0;
	}
	return 1;
}

static intptr_t open_key(const char *path)
{
	Key *key = malloc(sizeof(Key));
	snprintf(key->path, sizeof key->path, "%s", path);
	return (intptr_t)key;
}

static int is_dir(const char *path)
{
	struct stat st;
	return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

static int make_dirs(char *path)
{
	char *p;
	for (p = path + 1; *p; p++) {
		if (*p == '/') {
			*p = 0;
			if (mkdir(path, 0755) != 0 && errno != EEXIST) { *p = '/'; return 0; }
			*p = '/';
		}
	}
	return mkdir(path, 0755) == 0 || errno == EEXIST;
}

int RegCreateKeyEx(intptr_t hkey, const char *subkey, int reserved, const char *cls, int options,
	int sam, void *security, intptr_t *result, int *disposition)
{
	char path[4096];
	if (!key_path(hkey, subkey, path, sizeof path)) return ERROR_FILE_NOT_FOUND;
	*disposition = is_dir(path) ? 2 : 1;
	if (!make_dirs(path)) return ERROR_ACCESS_DENIED;
	*result = open_key(path);
	return ERROR_SUCCESS;
}

int RegOpenKeyEx(intptr_t hkey, const char *subkey, int options, int sam, intptr_t *result)
{
	char path[4096];
	*result = 0;
	if (!key_path(hkey, subkey, path, sizeof path) || !is_dir(path)) return ERROR_FILE_NOT_FOUND;
	*result = open_key(path);
	return ERROR_SUCCESS;
}

int RegCloseKey(intptr_t hkey)
{
	if (!is_root(hkey)) free((Key *)hkey);
	return ERROR_SUCCESS;
}

/* values.xml, read whole; NULL when the key has none yet. */
static char *read_values(const Key *key)
{
	char file[4200];
	FILE *f;
	long size;
	char *text;
	snprintf(file, sizeof file, "%s/values.xml", key->path);
	if (!(f = fopen(file, "rb"))) return NULL;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	text = calloc(1, size + 1);
	if (fread(text, 1, size, f) != (size_t)size) size = 0;
	fclose(f);
	return text;
}

/* The <value ...>...</value> element named name, or NULL. */
static char *find_value(char *text, const char *name, char **end)
{
	char pattern[1100];
	char *start;
	snprintf(pattern, sizeof pattern, "<value name=\"%s\"", name);
	for (start = text; text && (start = strstr(start, pattern)); start++) {
		*end = strstr(start, "</value>");
		if (*end) { *end += strlen("</value>"); return start; }
	}
	return NULL;
}

static void append_escaped(FILE *f, const char *s, size_t n)
{
	for (; n-- && *s; s++) {
		switch (*s) {
		case '&': fputs("&amp;", f); break;
		case '<': fputs("&lt;", f); break;
		case '>': fputs("&gt;", f); break;
		case '"': fputs("&quot;", f); break;
		default: fputc(*s, f);
		}
	}
}

int RegSetValueEx(intptr_t hkey, const char *name, int reserved, int type, const unsigned char *data, int size)
{
	const Key *key = (const Key *)hkey;
	char file[4200], *text = read_values(key), *start = NULL, *end = NULL, *body;
	FILE *f;
	snprintf(file, sizeof file, "%s/values.xml", key->path);
	if (text) start = find_value(text, name, &end);
	if (!(f = fopen(file, "wb"))) { free(text); return ERROR_ACCESS_DENIED; }
	fputs("<values>\n", f);
	if (text && (body = strstr(text, "<values>"))) {
		char *close = strstr(body, "</values>");
		body += strlen("<values>");
		while (*body == '\n') body++;
		if (start) {
			fwrite(body, 1, start - body, f);
			body = end;
			while (*body == '\n') body++;
		}
		if (close) fwrite(body, 1, close - body, f);
	}
	fprintf(f, "<value name=\"%s\"\ntype=\"%s\">", name, type == REG_DWORD ? "int" : "string");
	if (type == REG_DWORD) fprintf(f, "%d", *(const int32_t *)data);
	else append_escaped(f, (const char *)data, (size_t)size);
	fputs("</value>\n</values>\n", f);
	fclose(f);
	free(text);
	return ERROR_SUCCESS;
}

int RegQueryValueExW(intptr_t hkey, const uint16_t *wname, int reserved, uint32_t *type, uint16_t *data, uint32_t *size)
{
	char name[1024], *text, *start, *end, *p, *content;
	size_t i, n = 0;
	for (i = 0; wname[i] && i < sizeof name - 1; i++) name[i] = (char)wname[i];
	name[i] = 0;
	text = read_values((const Key *)hkey);
	if (!text || !(start = find_value(text, name, &end))) { free(text); return ERROR_FILE_NOT_FOUND; }
	*type = strstr(start, "type=\"int\"") && strstr(start, "type=\"int\"") < end ? REG_DWORD : REG_SZ;
	content = strchr(start + 6, '>') + 1;
	end -= strlen("</value>");
	for (p = content; p < end; n++) {
		uint16_t c;
		if (*p == '&') {
			c = strncmp(p, "&amp;", 5) == 0 ? '&' : strncmp(p, "&lt;", 4) == 0 ? '<' : strncmp(p, "&gt;", 4) == 0 ? '>' : strncmp(p, "&quot;", 6) == 0 ? '"' : '\'';
			p = strchr(p, ';') + 1;
		} else if ((unsigned char)*p < 0x80) {
			c = (unsigned char)*p++;
		} else if (((unsigned char)*p & 0xE0) == 0xC0) {
			c = (uint16_t)(((p[0] & 0x1F) << 6) | (p[1] & 0x3F)); p += 2;
		} else {
			c = (uint16_t)(((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F)); p += 3;
		}
		if ((n + 1) * 2 >= *size) { free(text); return ERROR_MORE_DATA; }
		data[n] = c;
	}
	data[n] = 0;
	*size = (uint32_t)((n + 1) * 2);
	free(text);
	return ERROR_SUCCESS;
}
