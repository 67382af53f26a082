/*
 * Stand-in for the native mount module ("Mount", also built as "P2CNative") and its disk driver:
 * the device host that mm.GUI drives through MountManagerWraper.cs. The real module and driver
 * can't be had, so this one keeps its mounts in memory and works on this machine's files:
 *
 * - the system disk "C:" is this machine's root filesystem (statvfs "/");
 * - an image mount records the image file under a free letter; its readers are the descriptor
 *   files "*.plugin" in the plugins folder (this module ships one: plugins/raw.plugin);
 * - a storage container is a file of the asked size that starts with a 512-byte header (magic
 *   "P2XSTOR1", SHA-1 of the UTF-8 password, formatted flag, creation time). The mounted volume's
 *   contents are the folder "<container>.files/" beside it, and its log is "<container>.log",
 *   UTF-16LE text, one line per event in the "LogFormat = [1]; " format of LogParserV_0_1;
 * - a remote image (MountRemoteImage) is a pointer to a NUL-terminated UTF-16 path of a local
 *   file holding the image's bytes; it is read during the call only.
 *
 * Status protocol: every export but FormatDriveAsNTFS returns a status, 0 for done, otherwise a
 * pointer to an error record this module owns; p2x_ErrorMessage(status) gives its NUL-terminated
 * UTF-16 message and p2x_FreeError(status) releases it (dorlafen.Framework.ComplexException).
 * Strings cross as UTF-16 (LPWStr); buffers the caller frees with FreeCoTaskMem come from malloc.
 * Log sizes and offsets count UTF-16 code units of the log text.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <ftw.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <time.h>
#include <unistd.h>
#include <openssl/evp.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wchar16;

enum { SOURCE_STORAGE = 1, SOURCE_REMOTE = 2, SOURCE_PLUGIN = 3, SOURCE_LOCAL = 5 };
enum { DISK_LOGICAL = 0, DISK_PHYSICAL = 1 };

#define PROTOCOL_VERSION 1
#define HEADER_SIZE 512
static const char MAGIC[8] = { 'P', '2', 'X', 'S', 'T', 'O', 'R', '1' };

typedef void (*found_mounted_fn)(const wchar16 *mountPoint, int32_t diskId, int32_t diskType,
	int32_t sourceType, const wchar16 *relatedPhysical, const wchar16 *desc, int64_t totalBytes,
	int64_t freeBytes, const wchar16 *pluginInfo);
typedef void (*refresh_fn)(void);
typedef void (*deleted_fn)(const wchar16 *mountPoint);
typedef int32_t (*writable_fn)(void);
typedef void (*found_system_fn)(const wchar16 *mountPoint, const wchar16 *relatedPhysical,
	int32_t type, int64_t totalBytes, int64_t freeBytes);
typedef void (*plugin_found_fn)(const wchar16 *name, const wchar16 *desc);
typedef void (*progress_fn)(int32_t progress);

typedef struct instance {
	found_mounted_fn add;
	refresh_fn refresh;
	deleted_fn del;
	writable_fn writable;
	struct instance *next;
} instance;

typedef struct logged {
	char *key;
	struct logged *next;
} logged;

typedef struct mount {
	struct mount *next;
	instance *owner;
	int32_t id;
	char letter;
	int32_t source;
	int32_t disk_type;
	char *image;
	char *plugin;
	unsigned char md5[16];
	int has_md5;
	int writable;
	logged *files;
} mount;

typedef struct {
	wchar16 *message;
} error_record;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int initialized;
static instance *instances;
static mount *mounts;
static int32_t next_id = 1;

/* ---- strings ---- */

static size_t u16len(const wchar16 *s)
{
	size_t n = 0;
	while (s && s[n])
		n++;
	return n;
}

static char *to_utf8(const wchar16 *s)
{
	size_t n = u16len(s), o = 0;
	char *out = malloc(n * 3 + 1);
	for (size_t i = 0; i < n; i++) {
		uint32_t c = s[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
		if (c < 0x80)
			out[o++] = c;
		else if (c < 0x800) {
			out[o++] = 0xC0 | c >> 6;
			out[o++] = 0x80 | (c & 0x3F);
		} else if (c < 0x10000) {
			out[o++] = 0xE0 | c >> 12;
			out[o++] = 0x80 | ((c >> 6) & 0x3F);
			out[o++] = 0x80 | (c & 0x3F);
		} else {
			out[o++] = 0xF0 | c >> 18;
			out[o++] = 0x80 | ((c >> 12) & 0x3F);
			out[o++] = 0x80 | ((c >> 6) & 0x3F);
			out[o++] = 0x80 | (c & 0x3F);
		}
	}
	out[o] = 0;
	return out;
}

static wchar16 *to_utf16(const char *s, size_t *length)
{
	const unsigned char *p = (const unsigned char *)s;
	size_t n = strlen(s), o = 0;
	wchar16 *out = malloc((n + 1) * sizeof(wchar16));
	for (size_t i = 0; i < n;) {
		uint32_t c = p[i];
		int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= extra == 3 ? 0x07 : extra == 2 ? 0x0F : extra == 1 ? 0x1F : 0x7F;
		i++;
		for (int k = 0; k < extra && i < n; k++, i++)
			c = (c << 6) | (p[i] & 0x3F);
		if (c >= 0x10000) {
			c -= 0x10000;
			out[o++] = 0xD800 + (c >> 10);
			out[o++] = 0xDC00 + (c & 0x3FF);
		} else
			out[o++] = c;
	}
	out[o] = 0;
	if (length)
		*length = o;
	return out;
}

/* Folder names built by the GUI use Windows separators. */
static char *folder_utf8(const wchar16 *s)
{
	char *out = to_utf8(s);
	for (char *c = out; *c; c++)
		if (*c == '\\')
			*c = '/';
	return out;
}

static char *format(const char *fmt, ...)
{
	char *out;
	va_list args;
	va_start(args, fmt);
	if (vasprintf(&out, fmt, args) < 0)
		out = NULL;
	va_end(args);
	return out;
}

/* ---- status ---- */

static void *fail(const char *fmt, ...)
{
	char *text;
	va_list args;
	va_start(args, fmt);
	if (vasprintf(&text, fmt, args) < 0)
		text = strdup("mount module error");
	va_end(args);
	error_record *record = malloc(sizeof *record);
	record->message = to_utf16(text, NULL);
	free(text);
	return record;
}

EXPORT const wchar16 *p2x_ErrorMessage(void *status)
{
	return ((error_record *)status)->message;
}

EXPORT void p2x_FreeError(void *status)
{
	free(((error_record *)status)->message);
	free(status);
}

/* ---- hashes ---- */

static void hex(const unsigned char *data, unsigned n, char *out)
{
	for (unsigned i = 0; i < n; i++)
		sprintf(out + i * 2, "%02X", data[i]);
}

/* MD5 and SHA-1 of a file in one pass; progress (may be NULL) gets 0..100. */
static int hash_file(const char *path, unsigned char md5[16], unsigned char sha1[20], progress_fn progress)
{
	int fd = open(path, O_RDONLY);
	if (fd < 0)
		return -1;
	struct stat st;
	fstat(fd, &st);
	EVP_MD_CTX *m = EVP_MD_CTX_new(), *s = EVP_MD_CTX_new();
	EVP_DigestInit_ex(m, EVP_md5(), NULL);
	if (sha1)
		EVP_DigestInit_ex(s, EVP_sha1(), NULL);
	unsigned char *buffer = malloc(1 << 20);
	long long done = 0;
	int percent = 0;
	ssize_t got;
	if (progress)
		progress(0);
	while ((got = read(fd, buffer, 1 << 20)) > 0) {
		EVP_DigestUpdate(m, buffer, got);
		if (sha1)
			EVP_DigestUpdate(s, buffer, got);
		done += got;
		int now = st.st_size > 0 ? (int)(done * 100 / st.st_size) : 100;
		if (progress && now != percent && now < 100)
			progress(percent = now);
	}
	int saved = errno;
	close(fd);
	free(buffer);
	EVP_DigestFinal_ex(m, md5, NULL);
	if (sha1)
		EVP_DigestFinal_ex(s, sha1, NULL);
	EVP_MD_CTX_free(m);
	EVP_MD_CTX_free(s);
	if (got < 0) {
		errno = saved;
		return -1;
	}
	if (progress)
		progress(100);
	return 0;
}

static void password_hash(const wchar16 *password, unsigned char out[20])
{
	char *text = to_utf8(password);
	EVP_Digest(text, strlen(text), out, NULL, EVP_sha1(), NULL);
	free(text);
}

/* ---- mount points ---- */

static int letter_of(const wchar16 *point)
{
	if (!point || !point[0] || point[1] != ':' || point[2] != 0)
		return 0;
	int c = point[0] >= 'a' && point[0] <= 'z' ? point[0] - 32 : point[0];
	return c >= 'A' && c <= 'Z' ? c : 0;
}

static mount *find_letter(int letter)
{
	for (mount *m = mounts; m; m = m->next)
		if (m->letter == letter)
			return m;
	return NULL;
}

/* Checks under the lock that the point names a letter that is neither C: nor mounted. */
static void *check_free(const wchar16 *point, int *letter)
{
	char *name = to_utf8(point);
	void *status = NULL;
	*letter = letter_of(point);
	if (!*letter)
		status = fail("Invalid mount point \"%s\"", name);
	else if (*letter == 'C' || find_letter(*letter))
		status = fail("Mount point %s is already in use", name);
	free(name);
	return status;
}

static void unlink_mount(mount *target)
{
	for (mount **m = &mounts; *m; m = &(*m)->next)
		if (*m == target) {
			*m = target->next;
			return;
		}
}

static void free_mount(mount *m)
{
	while (m->files) {
		logged *next = m->files->next;
		free(m->files->key);
		free(m->files);
		m->files = next;
	}
	free(m->image);
	free(m->plugin);
	free(m);
}

/* ---- storage containers ---- */

static char *beside(const char *container, const char *suffix)
{
	return format("%s%s", container, suffix);
}

static int read_header(const char *path, unsigned char header[HEADER_SIZE])
{
	int fd = open(path, O_RDONLY);
	if (fd < 0)
		return 0;
	ssize_t got = read(fd, header, HEADER_SIZE);
	close(fd);
	return got == HEADER_SIZE && memcmp(header, MAGIC, sizeof MAGIC) == 0;
}

static void local_time(time_t t, char out[32])
{
	struct tm tm;
	localtime_r(&t, &tm);
	strftime(out, 32, "%Y-%m-%d %H:%M:%S", &tm);
}

/* Appends one line (UTF-8 given, stored UTF-16LE with CR LF) to the container's log. */
static int append_log(const char *container, const char *line)
{
	char *path = beside(container, ".log");
	int fd = open(path, O_WRONLY | O_APPEND);
	free(path);
	if (fd < 0)
		return -1;
	char *text = format("%s\r\n", line);
	size_t n;
	wchar16 *data = to_utf16(text, &n);
	ssize_t put = write(fd, data, n * sizeof(wchar16));
	int saved = errno;
	close(fd);
	free(text);
	free(data);
	errno = saved;
	return put == (ssize_t)(n * sizeof(wchar16)) ? 0 : -1;
}

static int log_info(const char *container, const char *message)
{
	char date[32];
	local_time(time(NULL), date);
	char *line = format("LogFormat = [1]; LogType = [LogInfo]; Date = [%s]; Message = [%s]; ", date, message);
	int result = append_log(container, line);
	free(line);
	return result;
}

/* Value of "key = [value]; " in a log line, as LogParserV_0_1 reads it. */
static char *parameter(const char *line, const char *key)
{
	const char *at = strstr(line, key);
	if (!at || !(at = strstr(at + strlen(key), " = [")))
		return strdup("");
	at += 4;
	const char *end = strstr(at, "]; ");
	return end ? strndup(at, end - at) : strdup("");
}

static char *file_key(const char *source, long long size, const char *written)
{
	return format("%s\t%lld\t%s", source, size, written);
}

static int logged_already(mount *m, const char *key)
{
	for (logged *l = m->files; l; l = l->next)
		if (strcmp(l->key, key) == 0)
			return 1;
	return 0;
}

static void remember(mount *m, char *key)
{
	logged *l = malloc(sizeof *l);
	l->key = key;
	l->next = m->files;
	m->files = l;
}

/* Reads the files the log already holds, so a later scan logs only new or changed ones. */
static void load_logged(mount *m)
{
	char *path = beside(m->image, ".log");
	FILE *f = fopen(path, "rb");
	free(path);
	if (!f)
		return;
	fseek(f, 0, SEEK_END);
	long size = ftell(f);
	fseek(f, 0, SEEK_SET);
	wchar16 *data = calloc(size / 2 + 1, sizeof(wchar16));
	size_t got = fread(data, sizeof(wchar16), size / 2, f);
	fclose(f);
	data[got] = 0;
	char *text = to_utf8(data);
	free(data);
	for (char *line = strtok(text, "\r\n"); line; line = strtok(NULL, "\r\n")) {
		char *type = parameter(line, "LogType");
		if (strcmp(type, "FileInfo") == 0) {
			char *source = parameter(line, "Source"), *size_text = parameter(line, "FileSize"),
				*written = parameter(line, "LastWriteTime");
			remember(m, file_key(source, atoll(size_text), written));
			free(source);
			free(size_text);
			free(written);
		}
		free(type);
	}
	free(text);
}

static mount *scanning;
static const char *scan_root;
static int scan_error;

static int log_file(const char *path, const struct stat *st, int flag, struct FTW *ftw)
{
	(void)ftw;
	if (flag != FTW_F || !S_ISREG(st->st_mode))
		return 0;
	char written[32], accessed[32], created[32];
	local_time(st->st_mtime, written);
	local_time(st->st_atime, accessed);
	struct statx sx;
	local_time(statx(AT_FDCWD, path, 0, STATX_BTIME, &sx) == 0 && (sx.stx_mask & STATX_BTIME) ?
		(time_t)sx.stx_btime.tv_sec : st->st_ctime, created);
	char *key = file_key(path, (long long)st->st_size, written);
	if (logged_already(scanning, key)) {
		free(key);
		return 0;
	}
	unsigned char md5[16], sha1[20];
	char md5_text[33], sha1_text[41], date[32];
	if (hash_file(path, md5, sha1, NULL) != 0) {
		free(key);
		return 0;
	}
	hex(md5, 16, md5_text);
	hex(sha1, 20, sha1_text);
	local_time(time(NULL), date);
	char *inside = strdup(path + strlen(scan_root));
	for (char *c = inside; *c; c++)
		if (*c == '/')
			*c = '\\';
	const char *name = strrchr(path, '/') + 1;
	char *line = format("LogFormat = [1]; LogType = [FileInfo]; Date = [%s]; MD5 = [%s]; SHA1 = [%s]; "
		"FileAttributes = [%s%s]; FileSize = [%lld]; CreationTime = [%s]; LastAccessTime = [%s]; "
		"LastWriteTime = [%s]; Source = [%s]; Path = [%c:%s]; ",
		date, md5_text, sha1_text, access(path, W_OK) == 0 ? "A" : "R", name[0] == '.' ? "H" : "",
		(long long)st->st_size, created, accessed, written, path, scanning->letter, inside);
	free(inside);
	if (append_log(scanning->image, line) == 0)
		remember(scanning, key);
	else {
		scan_error = errno;
		free(key);
	}
	free(line);
	return 0;
}

/* Logs a FileInfo line for each file in the volume's folder not yet in the log; 0 on success. */
static int scan_files(mount *m)
{
	char *root = beside(m->image, ".files");
	scanning = m;
	scan_root = root;
	scan_error = 0;
	nftw(root, log_file, 16, FTW_PHYS);
	free(root);
	errno = scan_error;
	return scan_error ? -1 : 0;
}

static long long folder_bytes;

static int add_size(const char *path, const struct stat *st, int flag, struct FTW *ftw)
{
	(void)path;
	(void)ftw;
	if (flag == FTW_F)
		folder_bytes += st->st_size;
	return 0;
}

static int remove_entry(const char *path, const struct stat *st, int flag, struct FTW *ftw)
{
	(void)st;
	(void)flag;
	(void)ftw;
	return remove(path);
}

/* ---- reports to the GUI ---- */

typedef struct {
	wchar16 point[3];
	int32_t id, disk_type, source;
	wchar16 *desc, *plugin;
	int64_t total, free;
} report;

static void fill_report(const mount *m, report *r)
{
	struct stat st;
	r->point[0] = m->letter;
	r->point[1] = ':';
	r->point[2] = 0;
	r->id = m->id;
	r->disk_type = m->disk_type;
	r->source = m->source;
	r->desc = to_utf16(m->image, NULL);
	r->plugin = to_utf16(m->plugin, NULL);
	r->total = stat(m->image, &st) == 0 ? st.st_size : 0;
	r->free = 0;
	if (m->source == SOURCE_STORAGE) {
		char *root = beside(m->image, ".files");
		folder_bytes = 0;
		nftw(root, add_size, 16, FTW_PHYS);
		free(root);
		r->free = r->total - HEADER_SIZE - folder_bytes > 0 ? r->total - HEADER_SIZE - folder_bytes : 0;
	}
}

static void send_report(found_mounted_fn fn, report *r)
{
	static const wchar16 empty[1] = { 0 };
	if (fn)
		fn(r->point, r->id, r->disk_type, r->source, empty, r->desc, r->total, r->free, r->plugin);
	free(r->desc);
	free(r->plugin);
}

/* Records a mount (keeping the MD5 given, if any) under the lock and tells the owner's add
   callback after it. */
static void *add_mount(instance *self, const wchar16 *point, int32_t source, int32_t disk_type,
	const char *image, const char *plugin, int writable, int32_t *diskId, const unsigned char *md5, int32_t length)
{
	int letter;
	report r;
	pthread_mutex_lock(&lock);
	void *status = check_free(point, &letter);
	if (status) {
		pthread_mutex_unlock(&lock);
		return status;
	}
	mount *m = calloc(1, sizeof *m);
	m->owner = self;
	m->id = next_id++;
	m->letter = letter;
	m->source = source;
	m->disk_type = disk_type;
	m->image = strdup(image);
	m->plugin = strdup(plugin);
	m->writable = writable;
	if (md5 && length > 0) {
		memcpy(m->md5, md5, length < 16 ? length : 16);
		m->has_md5 = 1;
	}
	m->next = mounts;
	mounts = m;
	if (source == SOURCE_STORAGE) {
		load_logged(m);
		char *message = format("Storage mounted as %c: (%s)", letter, writable ? "writable" : "read-only");
		log_info(image, message);
		free(message);
	}
	fill_report(m, &r);
	*diskId = m->id;
	pthread_mutex_unlock(&lock);
	send_report(self->add, &r);
	return NULL;
}

/* Drops a mount (under the lock). A storage gets its files and the unmount logged first; unless
   forced, a log that can't be written keeps the mount. */
static void *drop_mount(mount *m, int anyway)
{
	if (m->source == SOURCE_STORAGE) {
		char *message = format("Storage unmounted from %c:", m->letter);
		int result = scan_files(m) == 0 ? log_info(m->image, message) : -1;
		free(message);
		if (result != 0 && !anyway)
			return fail("Can't write the log of %s: %s", m->image, strerror(errno));
	}
	unlink_mount(m);
	return NULL;
}

static void tell_deleted(instance *self, char letter)
{
	wchar16 point[3] = { (wchar16)letter, ':', 0 };
	if (self->del)
		self->del(point);
}

/* ---- plug-ins ---- */

/* Reads "Description=" and "Extensions=" of a descriptor; 0 if it can't be read. */
static int read_plugin(const char *path, char **description, char **extensions)
{
	FILE *f = fopen(path, "r");
	if (!f)
		return 0;
	char line[1024];
	*description = strdup("");
	*extensions = strdup("*");
	while (fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (strncmp(line, "Description=", 12) == 0) {
			free(*description);
			*description = strdup(line + 12);
		} else if (strncmp(line, "Extensions=", 11) == 0) {
			free(*extensions);
			*extensions = strdup(line + 11);
		}
	}
	fclose(f);
	return 1;
}

static int accepts(const char *extensions, const char *image)
{
	const char *dot = strrchr(image, '.'), *slash = strrchr(image, '/');
	const char *ext = dot && (!slash || dot > slash) ? dot + 1 : "";
	char *list = strdup(extensions), *save;
	int ok = 0;
	for (char *e = strtok_r(list, " ;,", &save); e && !ok; e = strtok_r(NULL, " ;,", &save))
		ok = strcmp(e, "*") == 0 || strcasecmp(e, ext) == 0;
	free(list);
	return ok;
}

static int is_plugin(const struct dirent *entry)
{
	size_t n = strlen(entry->d_name);
	return n > 7 && strcmp(entry->d_name + n - 7, ".plugin") == 0;
}

/* ---- exports ---- */

EXPORT void *p2x_InitializeMount(void)
{
	pthread_mutex_lock(&lock);
	initialized++;
	pthread_mutex_unlock(&lock);
	return NULL;
}

EXPORT void *p2x_DeinitializeMount(void)
{
	pthread_mutex_lock(&lock);
	if (initialized > 0 && --initialized == 0) {
		while (mounts) {
			mount *m = mounts;
			drop_mount(m, 1);
			free_mount(m);
		}
		while (instances) {
			instance *next = instances->next;
			free(instances);
			instances = next;
		}
	}
	pthread_mutex_unlock(&lock);
	return NULL;
}

static void *construct(found_mounted_fn add, refresh_fn refresh, deleted_fn del, writable_fn writable, void **self)
{
	pthread_mutex_lock(&lock);
	if (!initialized) {
		pthread_mutex_unlock(&lock);
		return fail("The mount module is not initialized");
	}
	instance *i = calloc(1, sizeof *i);
	i->add = add;
	i->refresh = refresh;
	i->del = del;
	i->writable = writable;
	i->next = instances;
	instances = i;
	*self = i;
	pthread_mutex_unlock(&lock);
	return NULL;
}

EXPORT void *ctor_MountManagerLocal(found_mounted_fn add, refresh_fn refresh, deleted_fn del, writable_fn writable, void **self)
{
	return construct(add, refresh, del, writable, self);
}

EXPORT void *ctor_MountManagerService(found_mounted_fn add, refresh_fn refresh, deleted_fn del, void **self)
{
	return construct(add, refresh, del, NULL, self);
}

/* Releases the instance and its mounts; no callbacks are made. */
EXPORT void *dtor_MountManager(instance *self)
{
	pthread_mutex_lock(&lock);
	for (mount *m = mounts, *next; m; m = next) {
		next = m->next;
		if (m->owner == self) {
			drop_mount(m, 1);
			free_mount(m);
		}
	}
	for (instance **i = &instances; *i; i = &(*i)->next)
		if (*i == self) {
			*i = self->next;
			free(self);
			break;
		}
	pthread_mutex_unlock(&lock);
	return NULL;
}

EXPORT void *p2x_MountDriverIsPresent(instance *self, int32_t *result)
{
	(void)self;
	*result = 1;
	return NULL;
}

EXPORT void *p2x_CheckVersion(instance *self, int32_t version, int32_t *valid)
{
	(void)self;
	*valid = version == PROTOCOL_VERSION;
	return NULL;
}

EXPORT void *p2x_RefreshLogicalDisks(instance *self)
{
	if (self->refresh)
		self->refresh();
	return NULL;
}

EXPORT void *p2x_QuerySystemDisk(found_system_fn del)
{
	struct statvfs vfs;
	if (statvfs("/", &vfs) != 0)
		return fail("Can't read the system disk: %s", strerror(errno));
	char device[4096] = "", dev[4096], dir[4096];
	FILE *f = fopen("/proc/self/mounts", "r");
	if (f) {
		while (fscanf(f, "%4095s %4095s %*[^\n]", dev, dir) == 2)
			if (strcmp(dir, "/") == 0)
				strcpy(device, dev);
		fclose(f);
	}
	wchar16 point[3] = { 'C', ':', 0 };
	wchar16 *related = to_utf16(device, NULL);
	del(point, related, SOURCE_LOCAL, (int64_t)vfs.f_blocks * vfs.f_frsize, (int64_t)vfs.f_bavail * vfs.f_frsize);
	free(related);
	return NULL;
}

EXPORT void *p2x_QueryMountedDisks(instance *self, found_mounted_fn del)
{
	int count = 0, n = 0;
	pthread_mutex_lock(&lock);
	for (mount *m = mounts; m; m = m->next)
		count += m->owner == self;
	report *reports = calloc(count + 1, sizeof *reports);
	for (mount *m = mounts; m; m = m->next)
		if (m->owner == self)
			fill_report(m, &reports[n++]);
	pthread_mutex_unlock(&lock);
	for (int i = n - 1; i >= 0; i--)
		send_report(del, &reports[i]);
	free(reports);
	return NULL;
}

EXPORT void *p2x_SearchPlugins(instance *self, const wchar16 *rootFolder, plugin_found_fn del)
{
	(void)self;
	char *root = folder_utf8(rootFolder);
	char *folder = format("%s/plugins", root);
	struct dirent **list;
	int n = scandir(folder, &list, is_plugin, alphasort);
	for (int i = 0; i < n; i++) {
		char *path = format("%s/%s", folder, list[i]->d_name), *description, *extensions;
		if (read_plugin(path, &description, &extensions)) {
			wchar16 *name = to_utf16(list[i]->d_name, NULL), *desc = to_utf16(description, NULL);
			del(name, desc);
			free(name);
			free(desc);
			free(description);
			free(extensions);
		}
		free(path);
		free(list[i]);
	}
	if (n >= 0)
		free(list);
	free(folder);
	free(root);
	return NULL;
}

EXPORT void *p2x_MountPluginImage(instance *self, const wchar16 *imageName, const wchar16 *password,
	const wchar16 *pointName, const wchar16 *pluginName, const wchar16 *pluginFolderName, int32_t type,
	int32_t *diskId, const unsigned char *md5, int32_t length)
{
	char *image = to_utf8(imageName), *description = NULL, *extensions = NULL;
	char *folder = folder_utf8(pluginFolderName), *name = folder_utf8(pluginName);
	void *status = NULL;
	unsigned char header[HEADER_SIZE], hash[20];
	struct stat st;
	int storage = 0, writable = 0, letter;

	if (stat(image, &st) != 0 || S_ISDIR(st.st_mode)) {
		status = fail("Image file \"%s\" not found", image);
		goto done;
	}
	pthread_mutex_lock(&lock);
	status = check_free(pointName, &letter);
	pthread_mutex_unlock(&lock);
	if (status)
		goto done;
	if (name[0]) {
		char *path = name[0] == '/' ? strdup(name) : format("%s/%s", folder, name);
		int found = read_plugin(path, &description, &extensions);
		free(path);
		if (!found) {
			status = fail("Plug-in \"%s\" not found", name);
			goto done;
		}
	}
	storage = read_header(image, header);
	if (storage) {
		password_hash(password, hash);
		if (memcmp(header + 8, hash, 20) != 0) {
			status = fail("Invalid password for the storage \"%s\"", image);
			goto done;
		}
		writable = self->writable ? self->writable() != 0 : 0;
	} else if (name[0]) {
		if (!accepts(extensions, image)) {
			status = fail("Plug-in \"%s\" can't read \"%s\"", name, image);
			goto done;
		}
	} else {
		struct dirent **list;
		int n = scandir(folder, &list, is_plugin, alphasort);
		for (int i = 0; i < n; i++) {
			char *path = format("%s/%s", folder, list[i]->d_name);
			if (!description && read_plugin(path, &description, &extensions) && !accepts(extensions, image)) {
				free(description);
				free(extensions);
				description = extensions = NULL;
			}
			free(path);
			free(list[i]);
		}
		if (n >= 0)
			free(list);
		if (!description) {
			status = fail("No plug-in can read \"%s\"", image);
			goto done;
		}
	}
	status = add_mount(self, pointName, storage ? SOURCE_STORAGE : SOURCE_PLUGIN,
		type ? DISK_PHYSICAL : DISK_LOGICAL, image, storage ? "" : description, writable, diskId, md5, length);
done:
	free(image);
	free(folder);
	free(name);
	free(description);
	free(extensions);
	return status;
}

EXPORT void *p2x_MountRemoteImage(instance *self, const wchar16 *image, const wchar16 *pointName, int32_t *diskId)
{
	struct stat st;
	if (!image)
		return fail("No remote image");
	char *path = to_utf8(image);
	void *status = stat(path, &st) != 0 || S_ISDIR(st.st_mode) ? fail("Remote image \"%s\" not found", path) :
		add_mount(self, pointName, SOURCE_REMOTE, DISK_LOGICAL, path, "", 0, diskId, NULL, 0);
	free(path);
	return status;
}

static void *unmount(instance *self, const wchar16 *pointName, wchar16 *imagePath, unsigned char *md5,
	int32_t imagePathLength, int32_t *md5Length, int32_t diskId, int anyway)
{
	pthread_mutex_lock(&lock);
	mount *m = NULL;
	for (mount *i = mounts; i && !m; i = i->next)
		if (i->owner == self && i->id == diskId)
			m = i;
	if (!m && (m = find_letter(letter_of(pointName))) && m->owner != self)
		m = NULL;
	if (!m) {
		char *name = to_utf8(pointName);
		pthread_mutex_unlock(&lock);
		void *status = fail("No image is mounted at %s", name);
		free(name);
		return status;
	}
	void *status = drop_mount(m, anyway);
	pthread_mutex_unlock(&lock);
	if (status)
		return status;
	size_t n;
	wchar16 *path = to_utf16(m->image, &n);
	if (imagePath && imagePathLength > 0) {
		if (n > (size_t)imagePathLength - 1)
			n = imagePathLength - 1;
		memcpy(imagePath, path, n * sizeof(wchar16));
		imagePath[n] = 0;
	}
	free(path);
	if (md5 && m->has_md5)
		memcpy(md5, m->md5, 16);
	*md5Length = m->has_md5 ? 16 : 0;
	tell_deleted(self, m->letter);
	free_mount(m);
	return NULL;
}

EXPORT void *p2x_UnmountImage(instance *self, const wchar16 *pointName, wchar16 *imagePath, unsigned char *md5,
	int32_t imagePathLength, int32_t *md5Length, int32_t diskId)
{
	return unmount(self, pointName, imagePath, md5, imagePathLength, md5Length, diskId, 0);
}

EXPORT void *p2x_UnmountImageAnyway(instance *self, const wchar16 *pointName, wchar16 *imagePath, unsigned char *md5,
	int32_t imagePathLength, int32_t *md5Length, int32_t diskId)
{
	return unmount(self, pointName, imagePath, md5, imagePathLength, md5Length, diskId, 1);
}

static void *unmount_all(instance *self, int anyway)
{
	for (;;) {
		pthread_mutex_lock(&lock);
		mount *m = mounts;
		while (m && m->owner != self)
			m = m->next;
		if (!m) {
			pthread_mutex_unlock(&lock);
			return NULL;
		}
		void *status = drop_mount(m, anyway);
		pthread_mutex_unlock(&lock);
		if (status)
			return status;
		tell_deleted(self, m->letter);
		free_mount(m);
	}
}

EXPORT void *p2x_UnmountAllImages(instance *self)
{
	return unmount_all(self, 0);
}

EXPORT void *p2x_UnmountAllImagesAnyway(instance *self)
{
	return unmount_all(self, 1);
}

EXPORT void *p2x_CalculateImageMD5(const wchar16 *imageName, unsigned char **data, int32_t *size, progress_fn progress)
{
	char *image = to_utf8(imageName);
	unsigned char *md5 = malloc(16);
	if (hash_file(image, md5, NULL, progress) != 0) {
		void *status = fail("Can't read \"%s\": %s", image, strerror(errno));
		free(md5);
		free(image);
		return status;
	}
	free(image);
	*data = md5;
	*size = 16;
	return NULL;
}

EXPORT void *p2x_CreateStorage(instance *self, const wchar16 *imageName, const wchar16 *password, int64_t size,
	const wchar16 *pointName, int32_t *diskId)
{
	char *image = to_utf8(imageName);
	void *status = NULL;
	int letter;
	pthread_mutex_lock(&lock);
	status = check_free(pointName, &letter);
	pthread_mutex_unlock(&lock);
	if (status)
		goto done;
	if (size < HEADER_SIZE) {
		status = fail("A storage needs at least %d bytes", HEADER_SIZE);
		goto done;
	}
	int fd = open(image, O_WRONLY | O_CREAT | O_EXCL, 0644);
	if (fd < 0) {
		status = fail("Can't create \"%s\": %s", image, strerror(errno));
		goto done;
	}
	unsigned char header[HEADER_SIZE] = { 0 };
	memcpy(header, MAGIC, sizeof MAGIC);
	password_hash(password, header + 8);
	int64_t now = time(NULL);
	memcpy(header + 32, &now, sizeof now);
	int ok = write(fd, header, HEADER_SIZE) == HEADER_SIZE && ftruncate(fd, size) == 0;
	int saved = errno;
	close(fd);
	char *contents = beside(image, ".files"), *log = beside(image, ".log");
	if (ok && (mkdir(contents, 0755) == 0 || errno == EEXIST)) {
		int lfd = open(log, O_WRONLY | O_CREAT | O_TRUNC, 0644);
		ok = lfd >= 0;
		saved = errno;
		if (ok)
			close(lfd);
	} else if (ok) {
		ok = 0;
		saved = errno;
	}
	free(contents);
	free(log);
	if (!ok) {
		unlink(image);
		status = fail("Can't create \"%s\": %s", image, strerror(saved));
		goto done;
	}
	char *message = format("Storage created: %s, %lld bytes", image, (long long)size);
	log_info(image, message);
	free(message);
	status = add_mount(self, pointName, SOURCE_STORAGE, DISK_LOGICAL, image, "", 1, diskId, NULL, 0);
done:
	free(image);
	return status;
}

/* Empties the mounted storage's volume folder; 0 when done. */
EXPORT int32_t FormatDriveAsNTFS(void *hwnd, int32_t drive, int32_t fmtID, int32_t options)
{
	(void)hwnd;
	(void)fmtID;
	(void)options;
	int result = -1;
	pthread_mutex_lock(&lock);
	mount *m = find_letter('A' + drive);
	if (m && m->source == SOURCE_STORAGE && m->writable) {
		char *root = beside(m->image, ".files");
		nftw(root, remove_entry, 16, FTW_DEPTH | FTW_PHYS);
		int fd = open(m->image, O_WRONLY);
		unsigned char formatted = 1;
		if (mkdir(root, 0755) == 0 && fd >= 0 && pwrite(fd, &formatted, 1, 28) == 1) {
			char *message = format("Storage %c: formatted as NTFS", m->letter);
			result = log_info(m->image, message);
			free(message);
		}
		if (fd >= 0)
			close(fd);
		free(root);
	}
	pthread_mutex_unlock(&lock);
	return result;
}

EXPORT void *p2x_CanProvideLog(instance *self, int32_t diskId, int32_t *canProvide)
{
	*canProvide = 0;
	pthread_mutex_lock(&lock);
	for (mount *m = mounts; m; m = m->next)
		if (m->owner == self && m->id == diskId && m->source == SOURCE_STORAGE)
			*canProvide = 1;
	pthread_mutex_unlock(&lock);
	return NULL;
}

static void *storage_at(instance *self, const wchar16 *mountPoint, mount **found)
{
	mount *m = find_letter(letter_of(mountPoint));
	if (m && m->owner == self && m->source == SOURCE_STORAGE) {
		*found = m;
		return NULL;
	}
	char *name = to_utf8(mountPoint);
	void *status = fail("No storage is mounted at %s", name);
	free(name);
	return status;
}

EXPORT void *p2x_GetDriveLogSize(instance *self, const wchar16 *mountPoint, int64_t *logSize)
{
	mount *m;
	struct stat st;
	pthread_mutex_lock(&lock);
	void *status = storage_at(self, mountPoint, &m);
	if (!status) {
		char *log = beside(m->image, ".log");
		if (scan_files(m) != 0 || stat(log, &st) != 0)
			status = fail("Can't read the log of %s: %s", m->image, strerror(errno));
		else
			*logSize = st.st_size / sizeof(wchar16);
		free(log);
	}
	pthread_mutex_unlock(&lock);
	return status;
}

EXPORT void *p2x_ReadDriveLog(instance *self, const wchar16 *mountPoint, wchar16 **logMessage, int64_t offset,
	int32_t bytesToRead, int32_t *bytesRead)
{
	mount *m;
	pthread_mutex_lock(&lock);
	void *status = storage_at(self, mountPoint, &m);
	if (!status) {
		char *log = beside(m->image, ".log");
		int fd = open(log, O_RDONLY);
		free(log);
		wchar16 *text = malloc(((bytesToRead > 0 ? bytesToRead : 0) + 1) * sizeof(wchar16));
		ssize_t got = fd >= 0 ? pread(fd, text, (bytesToRead > 0 ? bytesToRead : 0) * sizeof(wchar16),
			offset * (int64_t)sizeof(wchar16)) : -1;
		if (got < 0) {
			status = fail("Can't read the log of %s: %s", m->image, strerror(errno));
			free(text);
		} else {
			text[got / sizeof(wchar16)] = 0;
			*logMessage = text;
			*bytesRead = got / sizeof(wchar16);
		}
		if (fd >= 0)
			close(fd);
	}
	pthread_mutex_unlock(&lock);
	return status;
}
