/* Replacement of BVINITI2.dll's ISO 2709 record functions for PDFGrab.
 * A handle holds the fields of one record; BISO_GetIsoBuffer builds the record
 * as a BSTR (Mono: UTF-16 text after a 4-byte byte length, malloc'd, NUL-ended).
 * Texts arrive as UTF-8; lengths count characters (code points), because the
 * caller writes the record in code page 1251, one byte a character. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

typedef unsigned short wchr;
typedef struct { char *tag, *text; int len; } Field; /* len: chars incl. 0x1E */
typedef struct { Field *f; int n, cap, err; const char *msg; } Iso;

/* Decodes UTF-8 s into o (if not NULL), one UTF-16 unit a character; returns
 * the count. Invalid bytes and characters beyond U+FFFF (which Mono's code page
 * 1251 writes as two bytes "??") become U+FFFD, one character, one byte "?". */
static int dec(const char *s, wchr *o)
{
    const unsigned char *p = (const unsigned char *)s;
    int n = 0;
    while (*p) {
        unsigned c = *p++, need = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if ((c >= 0x80 && c < 0xC0) || c >= 0xF8) c = 0xFFFD, need = 0;
        else if (need) c &= 0x3F >> need;
        for (; need && (*p & 0xC0) == 0x80; need--) c = c << 6 | (*p++ & 0x3F);
        if (need || c > 0xFFFF) c = 0xFFFD;
        if (o) o[n] = (wchr)c;
        n++;
    }
    return n;
}

static wchr *bstr(int units)
{
    unsigned *p = malloc(4 + 2 * (size_t)units + 2);
    if (!p) return NULL;
    *p = 2 * units;
    ((wchr *)(p + 1))[units] = 0;
    return (wchr *)(p + 1);
}

static wchr *asc(wchr *o, const char *s)
{
    while (*s) *o++ = (unsigned char)*s++;
    return o;
}

static int fail(Iso *h, int code, const char *msg) { h->err = code; h->msg = msg; return code; }

void *BISO_Create(const char *name) { (void)name; return calloc(1, sizeof(Iso)); }

void BISO_RemoveFieldArray(Iso *h)
{
    if (!h) return;
    for (int i = 0; i < h->n; i++) free(h->f[i].tag), free(h->f[i].text);
    h->n = 0;
    fail(h, 0, "");
}

void BISO_Close(Iso *h)
{
    if (!h) return;
    BISO_RemoveFieldArray(h);
    free(h->f);
    free(h);
}

void BISO_AddField(Iso *h, const char *tag, const char *text)
{
    if (!h) return;
    if (h->n == h->cap) {
        Field *f = realloc(h->f, (h->cap * 2 + 8) * sizeof *f);
        if (!f) { fail(h, 4, "out of memory"); return; }
        h->f = f, h->cap = h->cap * 2 + 8;
    }
    char *t = strdup(tag ? tag : ""), *x = strdup(text ? text : "");
    if (!t || !x) { free(t), free(x); fail(h, 4, "out of memory"); return; }
    h->f[h->n].tag = t, h->f[h->n++].text = x;
    if (dec(t, NULL) != 3) fail(h, 1, "tag must be 3 characters");
}

int BISO_GetIsoBuffer(Iso *h, wchr **out)
{
    int i, pos = 0, base, total;
    char b[48];
    *out = NULL;
    if (!h) return (*out = bstr(0)), -1;
    if (h->err == 4) return (*out = bstr(0)), 4;
    fail(h, 0, "");
    for (i = 0; i < h->n; i++) {
        Field *f = &h->f[i];
        if (dec(f->tag, NULL) != 3) fail(h, 1, "tag must be 3 characters");
        f->len = dec(f->text, NULL) + 1;
        if (f->len > 9999) fail(h, 2, "field longer than 9999 characters");
        pos += f->len;
    }
    base = 24 + 12 * h->n + 1;
    total = base + pos + 1;
    if (!h->err && total > 99999) fail(h, 3, "record longer than 99999 characters");
    wchr *o = *out = bstr(h->err ? 0 : total);
    if (h->err || !o) return o ? h->err : fail(h, 4, "out of memory");
    snprintf(b, sizeof b, "%05dn    00%05d   4500", total, base);
    o = asc(o, b);
    for (pos = i = 0; i < h->n; i++) {
        o += dec(h->f[i].tag, o);
        snprintf(b, sizeof b, "%04d%05d", h->f[i].len, pos);
        o = asc(o, b);
        pos += h->f[i].len;
    }
    *o++ = 0x1E;
    for (i = 0; i < h->n; i++) {
        o += dec(h->f[i].text, o);
        *o++ = 0x1E;
    }
    *o = 0x1D;
    return 0;
}

int BISO_GetErrorCode(Iso *h) { return h ? h->err : -1; }

int BISO_GetErrorText(Iso *h, wchr **out)
{
    const char *m = h ? h->msg ? h->msg : "" : "no handle";
    wchr *o = *out = bstr((int)strlen(m));
    if (o) asc(o, m);
    return BISO_GetErrorCode(h);
}
