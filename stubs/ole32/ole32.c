/*
 * Stand-in for Windows' ole32.dll under Mono, built by gcc as libole32.so.
 * CoCreateInstance makes only the CLR metadata dispenser (CLSID_CorMetaDataDispenser). Its
 * OpenScope opens the named module file and returns a metadata-import object that holds the file
 * open until its last reference is released. The import object answers only IUnknown and
 * IMetaDataImport; its metadata is read by the ISymWrapper stand-in, not through it.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define S_OK ((HRESULT)0)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_POINTER ((HRESULT)0x80004003)
#define E_FAIL ((HRESULT)0x80004005)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define E_FILE_NOT_FOUND ((HRESULT)0x80070002)
#define CLASS_E_NOAGGREGATION ((HRESULT)0x80040110)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const GUID CLSID_CorMetaDataDispenser = {0xe5cb7a31, 0x7512, 0x11d2, {0x89, 0xce, 0x00, 0x80, 0xc7, 0x92, 0xe5, 0xd8}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xc0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46}};
static const GUID IID_IMetaDataDispenser = {0x809c652e, 0x7396, 0x11d2, {0x97, 0x71, 0x00, 0xa0, 0xc9, 0xb4, 0xd5, 0x0c}};
static const GUID IID_IMetaDataImport = {0x7dac8207, 0xd3ae, 0x4c75, {0x9b, 0x67, 0x92, 0x80, 0x1a, 0x49, 0x7d, 0x44}};

typedef struct Object Object;

/* The vtable: IUnknown's three slots, then the dispenser's DefineScope and OpenScope. */
typedef struct
{
	HRESULT (*QueryInterface)(Object *self, const GUID *riid, void **ppv);
	uint32_t (*AddRef)(Object *self);
	uint32_t (*Release)(Object *self);
	HRESULT (*DefineScope)(Object *self, const GUID *rclsid, uint32_t flags, const GUID *riid, void **ppunk);
	HRESULT (*OpenScope)(Object *self, const uint16_t *szScope, uint32_t flags, const GUID *riid, void **ppunk);
} Vtbl;

struct Object
{
	const Vtbl *vtbl;
	uint32_t refs;
	const GUID *iid;	/* the interface it answers besides IUnknown */
	FILE *file;		/* the opened module, for an import object */
};

static HRESULT QueryInterface(Object *self, const GUID *riid, void **ppv)
{
	if (ppv == NULL)
		return E_POINTER;
	if (memcmp(riid, &IID_IUnknown, sizeof(GUID)) != 0 && memcmp(riid, self->iid, sizeof(GUID)) != 0)
	{
		*ppv = NULL;
		return E_NOINTERFACE;
	}
	self->vtbl->AddRef(self);
	*ppv = self;
	return S_OK;
}

static uint32_t AddRef(Object *self)
{
	return ++self->refs;
}

static uint32_t Release(Object *self)
{
	uint32_t refs = --self->refs;
	if (refs == 0)
	{
		if (self->file != NULL)
			fclose(self->file);
		free(self);
	}
	return refs;
}

static HRESULT DefineScope(Object *self, const GUID *rclsid, uint32_t flags, const GUID *riid, void **ppunk)
{
	return E_NOTIMPL;
}

static HRESULT OpenScope(Object *self, const uint16_t *szScope, uint32_t flags, const GUID *riid, void **ppunk);

static const Vtbl DispenserVtbl = {QueryInterface, AddRef, Release, DefineScope, OpenScope};
static const Vtbl ImportVtbl = {QueryInterface, AddRef, Release, NULL, NULL};

/* Makes an object with one reference, hands out the interface riid and drops that reference, so
   the caller holds the only one, or nothing is left where riid is not answered. */
static HRESULT Create(const Vtbl *vtbl, const GUID *iid, FILE *file, const GUID *riid, void **ppv)
{
	Object *o = calloc(1, sizeof(Object));
	if (o == NULL)
	{
		if (file != NULL)
			fclose(file);
		return E_OUTOFMEMORY;
	}
	o->vtbl = vtbl;
	o->refs = 1;
	o->iid = iid;
	o->file = file;
	HRESULT hr = QueryInterface(o, riid, ppv);
	Release(o);
	return hr;
}

/* The path comes as UTF-16 and is opened as UTF-8. */
static HRESULT OpenScope(Object *self, const uint16_t *szScope, uint32_t flags, const GUID *riid, void **ppunk)
{
	if (szScope == NULL || ppunk == NULL)
		return E_POINTER;
	size_t n = 0;
	while (szScope[n] != 0)
		n++;
	char *path = malloc(n * 3 + 1);
	if (path == NULL)
		return E_OUTOFMEMORY;
	char *p = path;
	for (size_t i = 0; i < n; i++)
	{
		uint32_t c = szScope[i];
		if (c >= 0xd800 && c < 0xdc00 && i + 1 < n && szScope[i + 1] >= 0xdc00 && szScope[i + 1] < 0xe000)
			c = 0x10000 + ((c - 0xd800) << 10) + (szScope[++i] - 0xdc00);
		if (c < 0x80)
			*p++ = (char)c;
		else if (c < 0x800)
		{
			*p++ = (char)(0xc0 | (c >> 6));
			*p++ = (char)(0x80 | (c & 0x3f));
		}
		else if (c < 0x10000)
		{
			*p++ = (char)(0xe0 | (c >> 12));
			*p++ = (char)(0x80 | ((c >> 6) & 0x3f));
			*p++ = (char)(0x80 | (c & 0x3f));
		}
		else
		{
			*p++ = (char)(0xf0 | (c >> 18));
			*p++ = (char)(0x80 | ((c >> 12) & 0x3f));
			*p++ = (char)(0x80 | ((c >> 6) & 0x3f));
			*p++ = (char)(0x80 | (c & 0x3f));
		}
	}
	*p = 0;
	FILE *file = fopen(path, "rb");
	int error = errno;
	free(path);
	*ppunk = NULL;
	if (file == NULL)
		return error == ENOENT ? E_FILE_NOT_FOUND : E_FAIL;
	return Create(&ImportVtbl, &IID_IMetaDataImport, file, riid, ppunk);
}

HRESULT CoCreateInstance(const GUID *rclsid, void *pUnkOuter, uint32_t dwClsContext, const GUID *riid, void **ppv)
{
	if (ppv == NULL)
		return E_POINTER;
	*ppv = NULL;
	if (pUnkOuter != NULL)
		return CLASS_E_NOAGGREGATION;
	if (memcmp(rclsid, &CLSID_CorMetaDataDispenser, sizeof(GUID)) != 0)
		return REGDB_E_CLASSNOTREG;
	return Create(&DispenserVtbl, &IID_IMetaDataDispenser, NULL, riid, ppv);
}
