/*
 * Stand-in for the native Sesam SIFTOOL library (Siftool_cdecl.DLL) that
 * GALDALOR.Sesam.Commons.SifTool P/Invokes (UnsafeNativeMethods.cs): only the routines the
 * jobs reach, written from those callers, with the status codes of SIFWarning.cs (positive) and
 * SIFError.cs (negative).
 *
 * SIN database file format
 * ------------------------
 * A SIN database is kept as a formatted Sesam interface file: the same cards, in the same layout,
 * as a FEM file, so SifReader reads it and the Sesam program stand-ins can write it.
 *   - A card starts with its name in columns 1-8, then its numeric fields, 16 columns each
 *     (E-format, written as %16.8E), 4 fields a line. The card goes on in the lines whose columns
 *     1-8 are blank; the last line is filled with zeros.
 *   - Text cards carry lines of text after their numeric lines, each starting in column 9:
 *     TDxxxx (NFIELD IREF CODNAM CODTXT): CODNAM/100 name lines, then CODTXT/100 text lines
 *     (CODNAM = lines*100 + characters); DATE and TEXT (TYPE SUBTYPE NRECS NBYTE): NRECS lines.
 *     A continuation line of another card that is no list of numbers is kept as a text line.
 *   - The cards are stored in the order written. The file holds one superelement (reference 1).
 *
 * Records and cards
 * -----------------
 * A record (REC of PRES73/GRES73) starts with its number of words NWG. Card types whose SIF
 * definition starts with NFIELD (names R*, TD*, HIERARCH, GSETMEMB) have the record as their
 * fields; all other cards hold the record without its first word (GCOORD record
 * {5, NODENO, X, Y, Z} is the card "GCOORD NODENO X Y Z").
 * Records are found by their references (keys): RV* and RDPOINTS fields 1 and 2 (result case,
 * element), other R*, TD* cards field 1; GNODE/GELMNT1/BEDRAG1/BEMASS1 field 1; IDENT, HIERARCH,
 * IEND, DATE, TEXT none; other cards field 0 (node, element, geometry or material number).
 *
 * Units and databases
 * -------------------
 * OPEN73 opens database IMD (file PREFIX+FILNAM+EXT): NEW creates it (status EMPTY), READ and OLD
 * load an existing file (status RESULTS when it holds records, else EMPTY; ERROR when missing);
 * only NEW and OLD may be written. The database opened last is read and written until SRES73
 * directs reading (IFIL) and writing (OFIL) elsewhere: to a database (form NORSAM) or to a
 * sequential unit opened by OPENSQ (form FORMATTED); OFIL 0 writes where IFIL reads. MRES73 moves
 * every card from the input to the output (7301 once a sequential input is at its end). A
 * database is written to its file by PSEL73 and CLOS73.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAXDB 8
#define MAXUNIT 100

typedef struct {
    char name[9];
    int nf;
    double *f;
    int ntext;
    char **text;
} card_t;

typedef struct {
    card_t *c;
    int n, cap;
} cards_t;

typedef struct {
    int open, writable, changed;
    char path[4096];
    cards_t cards;
} db_t;

static db_t dbs[MAXDB];
static FILE *units[MAXUNIT];
static int in_kind, in_no, out_kind, out_no; /* kind: 0 none, 1 database, 2 sequential unit */
static char outname[2048];

/* ---------- helpers ---------- */

static void fstr(char *dst, size_t size, const char *src, int len)
{
    int n = 0;
    if (src != NULL)
        while (n < len && src[n] != '\0' && (size_t)n < size - 1) {
            dst[n] = src[n];
            n++;
        }
    while (n > 0 && (dst[n - 1] == ' ' || dst[n - 1] == '\0'))
        n--;
    dst[n] = '\0';
}

static void message(const char *routine, int status)
{
    FILE *f;
    if (status == 0 || outname[0] == '\0')
        return;
    f = fopen(outname, "a");
    if (f != NULL) {
        fprintf(f, "SIFTOOL %s: %s %d\n", routine, status < 0 ? "error" : "warning", status);
        fclose(f);
    }
}

static int has_nfield(const char *name)
{
    return name[0] == 'R' || (name[0] == 'T' && name[1] == 'D') || strcmp(name, "HIERARCH") == 0 ||
           strcmp(name, "GSETMEMB") == 0;
}

static int key_count(const char *name)
{
    if (strcmp(name, "IDENT") == 0 || strcmp(name, "HIERARCH") == 0 || strcmp(name, "IEND") == 0 ||
        strcmp(name, "DATE") == 0 || strcmp(name, "TEXT") == 0)
        return 0;
    if (strncmp(name, "RV", 2) == 0 || strcmp(name, "RDPOINTS") == 0)
        return 2;
    return 1;
}

static int key_field(const char *name, int k)
{
    if (has_nfield(name) || strcmp(name, "GNODE") == 0 || strcmp(name, "GELMNT1") == 0 ||
        strcmp(name, "BEDRAG1") == 0 || strcmp(name, "BEMASS1") == 0)
        return 1 + k;
    return k;
}

static int card_key(const card_t *c, int k)
{
    int i = key_field(c->name, k);
    return i < c->nf ? (int)c->f[i] : 0;
}

/* Number of text lines a card carries after its numeric lines, -1 when not known. */
static int text_lines(const card_t *c)
{
    if (c->name[0] == 'T' && c->name[1] == 'D' && c->nf >= 4)
        return (int)(c->f[2] / 100) + (int)(c->f[3] / 100);
    if ((strcmp(c->name, "DATE") == 0 || strcmp(c->name, "TEXT") == 0) && c->nf >= 4)
        return (int)c->f[2];
    return -1;
}

static int numbers_complete(const card_t *c)
{
    if (c->name[0] == 'T' && c->name[1] == 'D')
        return c->nf >= 4 && c->nf >= (int)c->f[0];
    return c->nf >= 4;
}

static card_t *add_card(cards_t *cs, const char *name)
{
    card_t *c;
    if (cs->n == cs->cap) {
        cs->cap = cs->cap ? 2 * cs->cap : 64;
        cs->c = realloc(cs->c, cs->cap * sizeof(card_t));
    }
    c = &cs->c[cs->n++];
    memset(c, 0, sizeof(*c));
    strncpy(c->name, name, 8);
    return c;
}

static void add_field(card_t *c, double v)
{
    c->f = realloc(c->f, (c->nf + 1) * sizeof(double));
    c->f[c->nf++] = v;
}

static void add_text(card_t *c, const char *line)
{
    c->text = realloc(c->text, (c->ntext + 1) * sizeof(char *));
    c->text[c->ntext++] = strdup(line);
}

static void free_cards(cards_t *cs)
{
    int i, j;
    for (i = 0; i < cs->n; i++) {
        for (j = 0; j < cs->c[i].ntext; j++)
            free(cs->c[i].text[j]);
        free(cs->c[i].text);
        free(cs->c[i].f);
    }
    free(cs->c);
    memset(cs, 0, sizeof(*cs));
}

/* Parses the numbers after column 8; 0 (and nothing added) when a field is no number. */
static int parse_numbers(card_t *c, const char *line)
{
    double v[64];
    int n = 0, i;
    const char *p;
    char *end;
    if (strlen(line) <= 8)
        return 1;
    p = line + 8;
    for (;;) {
        while (*p == ' ' || *p == '\t')
            p++;
        if (*p == '\0')
            break;
        if (n == 64)
            return 0;
        v[n] = strtod(p, &end);
        if (end == p || (*end != '\0' && *end != ' ' && *end != '\t'))
            return 0;
        n++;
        p = end;
    }
    for (i = 0; i < n; i++)
        add_field(c, v[i]);
    return 1;
}

static void read_cards(FILE *f, cards_t *cs)
{
    char line[4096];
    card_t *c = NULL;
    while (fgets(line, sizeof line, f) != NULL) {
        size_t len = strlen(line);
        int i, blank = 1, cont = 1;
        while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r'))
            line[--len] = '\0';
        for (i = 0; line[i] != '\0'; i++)
            if (!isspace((unsigned char)line[i]))
                blank = 0;
        if (blank)
            continue;
        for (i = 0; i < 8 && line[i] != '\0'; i++)
            if (line[i] != ' ')
                cont = 0;
        if (!cont || c == NULL) {
            char name[9];
            fstr(name, sizeof name, line, 8);
            c = add_card(cs, name);
            parse_numbers(c, line);
        } else if (c->ntext > 0 || (text_lines(c) > 0 && numbers_complete(c)) || !parse_numbers(c, line)) {
            add_text(c, line);
        }
    }
}

static int write_card(FILE *f, const card_t *c)
{
    int lines = c->nf > 0 ? (c->nf + 3) / 4 : 1, l, k;
    for (l = 0; l < lines; l++) {
        fprintf(f, "%-8s", l == 0 ? c->name : "");
        for (k = 0; k < 4; k++) {
            int i = 4 * l + k;
            fprintf(f, "%16.8E", i < c->nf ? c->f[i] : 0.0);
        }
        fputc('\n', f);
    }
    for (l = 0; l < c->ntext; l++)
        fprintf(f, "%s\n", c->text[l]);
    return ferror(f) ? -7316 : 0;
}

static int save_db(db_t *d)
{
    FILE *f;
    int i, st = 0;
    if (!d->writable || !d->changed)
        return 0;
    f = fopen(d->path, "w");
    if (f == NULL)
        return -7316;
    for (i = 0; i < d->cards.n && st == 0; i++)
        st = write_card(f, &d->cards.c[i]);
    if (fclose(f) != 0)
        st = -7316;
    d->changed = 0;
    return st;
}

static db_t *get_db(int imd)
{
    return imd >= 1 && imd <= MAXDB && dbs[imd - 1].open ? &dbs[imd - 1] : NULL;
}

static db_t *in_db(void)
{
    return in_kind == 1 ? get_db(in_no) : NULL;
}

static db_t *out_db(void)
{
    return out_kind == 1 ? get_db(out_no) : NULL;
}

static int same_name(const card_t *c, const char *idgr, int len)
{
    char name[9];
    fstr(name, sizeof name, idgr, len < 8 ? len : 8);
    return strcmp(c->name, name) == 0;
}

static card_t *find_record(db_t *d, const char *idgr, int len, const int *iref, int niref)
{
    int i, k;
    for (i = 0; i < d->cards.n; i++) {
        card_t *c = &d->cards.c[i];
        if (!same_name(c, idgr, len))
            continue;
        for (k = 0; k < niref; k++)
            if (card_key(c, k) != iref[k])
                break;
        if (k == niref)
            return c;
    }
    return NULL;
}

/* The record of a card: NWG words, REC[0] = NWG. */
static int card_to_record(const card_t *c, double *rec, int nrec)
{
    int nwg, i;
    if (has_nfield(c->name)) {
        nwg = c->nf > 0 && (int)c->f[0] > 0 && (int)c->f[0] <= c->nf ? (int)c->f[0] : c->nf;
        for (i = 0; i < nwg && i < nrec; i++)
            rec[i] = c->f[i];
    } else {
        nwg = c->nf + 1;
        if (nrec > 0)
            rec[0] = nwg;
        for (i = 1; i < nwg && i < nrec; i++)
            rec[i] = c->f[i - 1];
    }
    return nwg;
}

/* ---------- initialisation ---------- */

void SIFTOL(int *lumes, int *lunor, int *ncd, int *iucd, int *nmd, int *iumd, int *istat)
{
    *istat = 0;
}

void VTPRMS(const char *cfunc, const char *ckey, char *cvalue, int l_cfunc, int l_ckey, int l_cvalue)
{
    char func[16], key[64];
    int i, n;
    fstr(func, sizeof func, cfunc, l_cfunc);
    fstr(key, sizeof key, ckey, l_ckey);
    if (strcmp(key, "OUTNAME") != 0)
        return;
    if (strcmp(func, "PUT") == 0) {
        fstr(outname, sizeof outname, cvalue, l_cvalue);
    } else if (strcmp(func, "GET") == 0) {
        n = (int)strlen(outname);
        for (i = 0; i < l_cvalue; i++)
            cvalue[i] = i < n ? outname[i] : ' ';
    }
}

/* ---------- databases ---------- */

void OPEN73(int *imd, const char *prefix, const char *filnam, const char *ext, char *status, int l_prefix,
            int l_filnam, int l_ext, int l_status)
{
    char p[1024], n[1024], e[64], st[16], *reply;
    db_t *d;
    FILE *f;
    int i;
    fstr(p, sizeof p, prefix, l_prefix);
    fstr(n, sizeof n, filnam, l_filnam);
    fstr(e, sizeof e, ext, l_ext);
    fstr(st, sizeof st, status, l_status);
    if (*imd < 1 || *imd > MAXDB) {
        reply = "ERROR";
    } else {
        d = &dbs[*imd - 1];
        if (d->open) {
            save_db(d);
            free_cards(&d->cards);
        }
        memset(d, 0, sizeof(*d));
        snprintf(d->path, sizeof d->path, "%s%s%s", p, n, e);
        if (strcmp(st, "NEW") == 0) {
            f = fopen(d->path, "w");
            if (f != NULL) {
                fclose(f);
                d->open = d->writable = 1;
                reply = "EMPTY";
            } else {
                reply = "ERROR";
            }
        } else if (strcmp(st, "READ") == 0 || strcmp(st, "OLD") == 0) {
            f = fopen(d->path, "r");
            if (f != NULL) {
                read_cards(f, &d->cards);
                fclose(f);
                d->open = 1;
                d->writable = strcmp(st, "OLD") == 0;
                reply = d->cards.n > 0 ? "RESULTS" : "EMPTY";
            } else {
                reply = "ERROR";
            }
        } else {
            reply = "ERROR";
        }
        if (d->open) {
            in_kind = out_kind = 1;
            in_no = out_no = *imd;
        }
    }
    for (i = 0; i < l_status; i++)
        status[i] = i < (int)strlen(reply) ? reply[i] : ' ';
}

void CLOS73(int *imd, int *istat)
{
    db_t *d = get_db(*imd);
    *istat = 0;
    if (d == NULL)
        return;
    *istat = save_db(d);
    free_cards(&d->cards);
    d->open = 0;
    message("CLOS73", *istat);
}

void CSEL73(int *iref, int *istat)
{
    if (in_db() == NULL && out_db() == NULL) {
        *istat = -7308;
    } else if (*iref == 0 || *iref == 1) {
        *iref = 1;
        *istat = 0;
    } else {
        *istat = -7345;
    }
    message("CSEL73", *istat);
}

void PSEL73(int *iref, int *istat)
{
    db_t *d = out_db();
    *istat = d == NULL ? -7308 : (*iref == 0 || *iref == 1) ? save_db(d) : -7345;
    message("PSEL73", *istat);
}

void RSEL73(int *istat)
{
    *istat = in_db() != NULL || out_db() != NULL ? 0 : -7308;
}

void SRES73(int *ifil, const char *iform, int *ofil, const char *oform, int *iprsw, int *istat, int l_iform,
            int l_oform)
{
    char fi[16], fo[16];
    int ik, ok, on = *ofil == 0 ? *ifil : *ofil;
    fstr(fi, sizeof fi, iform, l_iform);
    fstr(fo, sizeof fo, oform, l_oform);
    ik = strcmp(fi, "FORMATTED") == 0 ? 2 : 1;
    ok = strcmp(*ofil == 0 ? fi : fo, "FORMATTED") == 0 ? 2 : 1;
    if ((ik == 1 ? get_db(*ifil) == NULL : *ifil < 0 || *ifil >= MAXUNIT || units[*ifil] == NULL) ||
        (ok == 1 ? get_db(on) == NULL : on < 0 || on >= MAXUNIT || units[on] == NULL)) {
        *istat = -7308;
    } else {
        in_kind = ik;
        in_no = *ifil;
        out_kind = ok;
        out_no = on;
        *istat = 0;
    }
    message("SRES73", *istat);
}

/* ---------- records ---------- */

void PRES73_D(const char *idgr, int *nwg, double *rec, int *nrec, int *istat, int l_idgr)
{
    char name[9];
    db_t *d = out_db();
    card_t *c;
    int i, n = *nwg < *nrec ? *nwg : *nrec;
    fstr(name, sizeof name, idgr, l_idgr < 8 ? l_idgr : 8);
    if (d == NULL) {
        *istat = -7308;
    } else if (!d->writable) {
        *istat = -7319;
    } else if (n < 1) {
        *istat = 7306;
    } else {
        c = add_card(&d->cards, name);
        for (i = has_nfield(name) ? 0 : 1; i < n; i++)
            add_field(c, rec[i]);
        d->changed = 1;
        *istat = 0;
    }
    message("PRES73", *istat);
}

void PTAB73(const char *idgr, int *itab, int *ntab, int *istat, int l_idgr)
{
    char name[9];
    db_t *d = out_db();
    fstr(name, sizeof name, idgr, l_idgr < 8 ? l_idgr : 8);
    if (d == NULL)
        *istat = -7308;
    else if (!d->writable)
        *istat = -7319;
    else
        *istat = *ntab == key_count(name) ? 0 : 7338;
    message("PTAB73", *istat);
}

void PTXT73(const char *idgr, int *iref, int *niref, const char *tname, int *nlname, char *btext, int *nltext,
            int *istat, int l_idgr, int l_tname, int l_text)
{
    char name[9], line[4096];
    db_t *d = out_db();
    card_t *c;
    int i, k;
    fstr(name, sizeof name, idgr, l_idgr < 8 ? l_idgr : 8);
    if (d == NULL) {
        *istat = -7308;
    } else if (!d->writable) {
        *istat = -7319;
    } else if (*niref != key_count(name)) {
        *istat = 7338;
    } else {
        c = add_card(&d->cards, name);
        add_field(c, 3 + *niref);
        for (k = 0; k < *niref; k++)
            add_field(c, iref[k]);
        add_field(c, 100 * *nlname + (*nlname > 0 ? l_tname : 0));
        add_field(c, 100 * *nltext + (*nltext > 0 ? l_text : 0));
        for (i = 0; i < *nlname; i++) {
            memset(line, ' ', 8);
            fstr(line + 8, sizeof line - 8, tname, l_tname);
            add_text(c, line);
        }
        for (i = 0; i < *nltext; i++) {
            memset(line, ' ', 8);
            fstr(line + 8, sizeof line - 8, btext + (size_t)i * l_text, l_text);
            add_text(c, line);
        }
        d->changed = 1;
        *istat = 0;
    }
    message("PTXT73", *istat);
}

void GNRC73(const char *idgr, int *nrec, int *iref, int *nref, int *istat, int l_idgr)
{
    char name[9];
    db_t *d = in_db();
    int i, k;
    fstr(name, sizeof name, idgr, l_idgr < 8 ? l_idgr : 8);
    *nrec = 0;
    *nref = key_count(name);
    for (k = 0; k < *nref; k++)
        iref[k] = 0;
    if (d == NULL) {
        *istat = -7308;
    } else {
        for (i = 0; i < d->cards.n; i++) {
            card_t *c = &d->cards.c[i];
            if (strcmp(c->name, name) != 0)
                continue;
            (*nrec)++;
            for (k = 0; k < *nref; k++)
                if (card_key(c, k) > iref[k])
                    iref[k] = card_key(c, k);
        }
        *istat = *nrec > 0 ? 0 : 7309;
    }
    message("GNRC73", *istat);
}

void GRES73_D(const char *idgr, int *nwg, int *iref, int *niref, double *rec, int *nrec, int *istat, int l_idgr)
{
    char name[9];
    db_t *d = in_db();
    card_t *c;
    fstr(name, sizeof name, idgr, l_idgr < 8 ? l_idgr : 8);
    *nwg = 0;
    if (d == NULL) {
        *istat = -7308;
    } else if (*niref != key_count(name)) {
        *istat = 7338;
    } else if ((c = find_record(d, idgr, l_idgr, iref, *niref)) == NULL) {
        *istat = 7306;
    } else {
        *nwg = card_to_record(c, rec, *nrec);
        *istat = *nwg > *nrec ? 7304 : 0;
    }
    message("GRES73", *istat);
}

void GTXT73(const char *idgr, int *iref, int *niref, char *btname, int *nlname, int *mltext, char *btext,
            int *nltext, int *istat, int l_idgr, int l_tname, int l_text)
{
    db_t *d = in_db();
    card_t *c;
    int names, i, j;
    *nlname = *nltext = 0;
    if (d == NULL) {
        *istat = -7308;
        message("GTXT73", *istat);
        return;
    }
    c = find_record(d, idgr, l_idgr, iref, *niref);
    if (c == NULL || c->nf < 4) {
        *istat = 7306;
        message("GTXT73", *istat);
        return;
    }
    names = (int)(c->f[2] / 100);
    if (names > c->ntext)
        names = c->ntext;
    for (i = 0; i < c->ntext; i++) {
        int isname = i < names;
        int width = isname ? l_tname : l_text;
        int *count = isname ? nlname : nltext;
        char *row;
        const char *s = strlen(c->text[i]) > 8 ? c->text[i] + 8 : "";
        if (*count >= *mltext)
            continue;
        row = (isname ? btname : btext) + (size_t)(*count) * width;
        for (j = 0; j < width; j++)
            row[j] = j < (int)strlen(s) ? s[j] : ' ';
        (*count)++;
    }
    *istat = 0;
}

/* ---------- sequential files ---------- */

void OPENSQ(int *iunit, const char *filpre, const char *filnam, const char *filtyp, const char *status,
            const char *form, int *istat, int l_filpre, int l_filnam, int l_filtyp, int l_status, int l_form)
{
    char p[1024], n[1024], t[64], st[16], path[4096];
    fstr(p, sizeof p, filpre, l_filpre);
    fstr(n, sizeof n, filnam, l_filnam);
    fstr(t, sizeof t, filtyp, l_filtyp);
    fstr(st, sizeof st, status, l_status);
    if (*iunit < 0 || *iunit >= MAXUNIT) {
        *istat = -7308;
    } else {
        if (units[*iunit] != NULL)
            fclose(units[*iunit]);
        snprintf(path, sizeof path, "%s%s%s", p, n, t);
        units[*iunit] = fopen(path, strcmp(st, "NEW") == 0 ? "w" : "r");
        *istat = units[*iunit] != NULL ? 0 : strcmp(st, "NEW") == 0 ? -7316 : -7326;
    }
    message("OPENSQ", *istat);
}

void CLOSSQ(int *iunit, int *istat)
{
    if (*iunit < 0 || *iunit >= MAXUNIT || units[*iunit] == NULL) {
        *istat = -7308;
    } else {
        *istat = fclose(units[*iunit]) == 0 ? 0 : -7316;
        units[*iunit] = NULL;
    }
    message("CLOSSQ", *istat);
}

void MRES73(int *iop, int *istat)
{
    cards_t read = {0};
    cards_t *from;
    db_t *src = in_db(), *dst = out_db();
    int i, j, k;
    if (in_kind == 2 && in_no >= 0 && in_no < MAXUNIT && units[in_no] != NULL) {
        read_cards(units[in_no], &read);
        from = &read;
    } else if (src != NULL) {
        from = &src->cards;
    } else {
        *istat = -7308;
        message("MRES73", *istat);
        return;
    }
    *istat = 0;
    if (dst != NULL && dst == src) {
        /* reading and writing the same database: nothing to move */
    } else if (dst != NULL) {
        if (!dst->writable) {
            *istat = -7319;
        } else {
            for (i = 0; i < from->n; i++) {
                card_t *c = add_card(&dst->cards, from->c[i].name);
                for (j = 0; j < from->c[i].nf; j++)
                    add_field(c, from->c[i].f[j]);
                for (k = 0; k < from->c[i].ntext; k++)
                    add_text(c, from->c[i].text[k]);
            }
            dst->changed = 1;
        }
    } else if (out_kind == 2 && out_no >= 0 && out_no < MAXUNIT && units[out_no] != NULL) {
        for (i = 0; i < from->n && *istat == 0; i++)
            *istat = write_card(units[out_no], &from->c[i]);
    } else {
        *istat = -7308;
    }
    free_cards(&read);
    if (*istat == 0 && in_kind == 2)
        *istat = 7301;
    message("MRES73", *istat);
}
