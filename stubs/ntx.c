/*
 * Stand-in for INtime's NTX.dll and NTXEXT.dll, and for the EtherCAT master's RT process on the
 * node. It is not INtime: built as libNTX.so, Mono loads it for both DLL names (see
 * EcatConsole.dll.config), and it keeps a plain model of two nodes in this process, with only the
 * calls that src/MelneRa/Ntimelib.cs makes (Cdecl, ANSI names).
 *
 * - The nodes are "NodeA" and "NodeB", each with a root process whose directory catalogs objects.
 * - ntxCreateRtProcess starts the master stand-in on a node when the .rta file exists: it catalogs
 *   PRCS_RTECHDR and EH_REPORT under the root process, and MBD_EHAPI, MEM_VIOS_IN and MEM_VIOS_OUT
 *   under PRCS_RTECHDR, and runs a thread that answers EH API requests and counts cycles.
 * - Shared memory is plain memory of this process, so mapping gives its address.
 * - Handles fit in 16 bits. Calls that return a short give 1 on success and 0 on failure; every
 *   failure sets the status that ntxGetLastRtError gives to the failing thread.
 * - It is linked with -z nodelete, since Mono closes native libraries at shutdown while the
 *   master thread still runs.
 */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define E_TIME           0x0001
#define E_LIMIT          0x0004
#define E_EXIST          0x0006
#define E_FILE_NOT_EXIST 0x0021
#define E_TYPE           0x8002
#define E_PARAM          0x8004

#define T_PROCESS        1
#define T_MAILBOX        3
#define T_SEMAPHORE      4
#define T_SHARED_MEMORY  6
#define T_LOCATION       0x100   /* this stand-in's own type for a node */

#define MAX_HANDLE       0xFFFE
#define MSG_SIZE         128
#define MBX_SLOTS        32
#define REPORT_SIZE      304
#define VIOS_SIZE        256

#define MSGID_EhRqState  1
#define MSGID_EhGetState 2
#define MSGID_EhOpen     19
#define MSGID_EhClose    20
#define STATE_INIT       1
#define STATE_OP         8

/* The layouts of EcatIF.TAG_RUNDATA and EcatIF.MSG_IFAPI. */
#pragma pack(push, 1)
typedef struct
{
	uint32_t uiMasterState, uiRequestState, uiCycleCount, uiOverflowCount;
	float flMaximumCyclicTime, flMinimumCyclicTime, flAverageCyclicTime;
	uint32_t uiKernelClockRate, uiCyclicTime, uiPerCyclicThreshold;
	float flUscCyclicThreshold;
	char chProductName0[64], chProductName1[64];
	char chVersion0[32], chVersion1[32], chLicense0[32], chLicense1[32];
} TAG_RUNDATA;

typedef struct
{
	uint16_t woStatus, woMsgID, mbdResp, woProc, woCtgID, woCH, woArgLen, woStatusEx;
	uint32_t dwArg[24];
	char chApiNodeName[16];
} MSG_IFAPI;
#pragma pack(pop)

_Static_assert(sizeof(TAG_RUNDATA) == 300, "TAG_RUNDATA layout");
_Static_assert(sizeof(MSG_IFAPI) == MSG_SIZE, "MSG_IFAPI layout");

typedef struct
{
	int type;
	int owner;            /* process whose directory catalogs it, 0 when not cataloged */
	char name[32];
	int root, master;     /* a node's root process and master process */
	unsigned char *mem;   /* shared memory */
	int size;
	unsigned char msgs[MBX_SLOTS][MSG_SIZE];   /* mailbox queue */
	unsigned short lens[MBX_SLOTS];
	int head, count;
} object;

typedef struct
{
	int process, report, mailbox, vin, vout;
} master;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static object *objects[MAX_HANDLE + 1];
static int next_handle = 1;
static __thread short last_error;

static int fail(short status)
{
	last_error = status;
	return -1;
}

static struct timespec deadline(unsigned ms)
{
	struct timespec t;
	clock_gettime(CLOCK_REALTIME, &t);
	t.tv_sec += ms / 1000;
	t.tv_nsec += (long)(ms % 1000) * 1000000;
	if (t.tv_nsec >= 1000000000)
	{
		t.tv_sec++;
		t.tv_nsec -= 1000000000;
	}
	return t;
}

/* The functions below without an ntx name expect the lock to be held. */
static object *get(int h, int type)
{
	if (h <= 0 || h > MAX_HANDLE || !objects[h])
	{
		last_error = E_EXIST;
		return NULL;
	}
	if (type && objects[h]->type != type)
	{
		last_error = E_TYPE;
		return NULL;
	}
	return objects[h];
}

static int create(int type, int owner, const char *name, int size)
{
	for (int i = 0; i < MAX_HANDLE; i++)
	{
		int h = next_handle;
		next_handle = next_handle % MAX_HANDLE + 1;
		if (!objects[h])
		{
			object *o = calloc(1, sizeof *o);
			o->type = type;
			o->owner = owner;
			strncpy(o->name, name, sizeof o->name - 1);
			o->size = size;
			o->mem = size ? calloc(1, size) : NULL;
			objects[h] = o;
			pthread_cond_broadcast(&changed);
			return h;
		}
	}
	return fail(E_LIMIT);
}

static void destroy(int h)
{
	free(objects[h]->mem);
	free(objects[h]);
	objects[h] = NULL;
	pthread_cond_broadcast(&changed);
}

static int find(int type, int owner, const char *name)
{
	for (int h = 1; h <= MAX_HANDLE; h++)
	{
		if (objects[h] && (!type || objects[h]->type == type) && objects[h]->owner == owner && !strcmp(objects[h]->name, name))
		{
			return h;
		}
	}
	return -1;
}

static short post(int h, const void *msg, unsigned short len)
{
	object *o = get(h, T_MAILBOX);
	if (!o)
	{
		return 0;
	}
	if (len > MSG_SIZE || o->count == MBX_SLOTS)
	{
		last_error = len > MSG_SIZE ? E_PARAM : E_LIMIT;
		return 0;
	}
	int slot = (o->head + o->count++) % MBX_SLOTS;
	memcpy(o->msgs[slot], msg, len);
	o->lens[slot] = len;
	pthread_cond_broadcast(&changed);
	return 1;
}

__attribute__((constructor)) static void start_nodes(void)
{
	static const char *nodes[] = { "NodeA", "NodeB" };
	for (int i = 0; i < 2; i++)
	{
		int loc = create(T_LOCATION, 0, nodes[i], 0);
		objects[loc]->root = create(T_PROCESS, 0, "", 0);
	}
}

int ntxGetLocationByName(const char *name)
{
	pthread_mutex_lock(&lock);
	int h = find(T_LOCATION, 0, name);
	pthread_mutex_unlock(&lock);
	return h < 0 ? fail(E_EXIST) : h;
}

int ntxGetRootRtProcess(int hLoc)
{
	pthread_mutex_lock(&lock);
	object *loc = get(hLoc, T_LOCATION);
	int h = loc ? loc->root : -1;
	pthread_mutex_unlock(&lock);
	return h;
}

int ntxLookupNtxhandle(int hProcess, const char *name, unsigned ms)
{
	struct timespec until = deadline(ms);
	int h = -1;
	pthread_mutex_lock(&lock);
	while (get(hProcess, T_PROCESS) && (h = find(0, hProcess, name)) < 0)
	{
		if (pthread_cond_timedwait(&changed, &lock, &until) == ETIMEDOUT)
		{
			h = find(0, hProcess, name);
			if (h < 0)
			{
				last_error = E_EXIST;
			}
			break;
		}
	}
	pthread_mutex_unlock(&lock);
	return h;
}

short ntxGetType(int h)
{
	pthread_mutex_lock(&lock);
	object *o = get(h, 0);
	short type = o ? (short)o->type : -1;
	pthread_mutex_unlock(&lock);
	return type;
}

short ntxGetLastRtError(void)
{
	return last_error;
}

void *ntxMapRtSharedMemoryEx(int hSegment, unsigned flags)
{
	pthread_mutex_lock(&lock);
	object *o = get(hSegment, T_SHARED_MEMORY);
	void *p = o ? o->mem : NULL;
	pthread_mutex_unlock(&lock);
	return p;
}

short ntxUnmapRtSharedMemory(int hSegment)
{
	pthread_mutex_lock(&lock);
	short ok = get(hSegment, T_SHARED_MEMORY) != NULL;
	pthread_mutex_unlock(&lock);
	return ok;
}

int ntxGetRtSize(int hObject)
{
	pthread_mutex_lock(&lock);
	object *o = get(hObject, T_SHARED_MEMORY);
	int size = o ? o->size : -1;
	pthread_mutex_unlock(&lock);
	return size;
}

int ntxCreateRtMailbox(int hLoc, unsigned flags)
{
	pthread_mutex_lock(&lock);
	int h = get(hLoc, T_LOCATION) ? create(T_MAILBOX, 0, "", 0) : -1;
	pthread_mutex_unlock(&lock);
	return h;
}

short ntxDeleteRtMailbox(int hMailbox)
{
	pthread_mutex_lock(&lock);
	short ok = get(hMailbox, T_MAILBOX) != NULL;
	if (ok)
	{
		destroy(hMailbox);
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

short ntxSendRtData(int hMailbox, void *message, unsigned short length)
{
	pthread_mutex_lock(&lock);
	short ok = post(hMailbox, message, length);
	pthread_mutex_unlock(&lock);
	return ok;
}

unsigned short ntxReceiveRtData(int hMailbox, void *message, unsigned ms)
{
	struct timespec until = deadline(ms);
	unsigned short len = 0xFFFF;
	object *o;
	pthread_mutex_lock(&lock);
	while ((o = get(hMailbox, T_MAILBOX)) && !o->count)
	{
		if (pthread_cond_timedwait(&changed, &lock, &until) == ETIMEDOUT)
		{
			o = get(hMailbox, T_MAILBOX);
			if (o && !o->count)
			{
				last_error = E_TIME;
				o = NULL;
			}
			break;
		}
	}
	if (o)
	{
		len = o->lens[o->head];
		memcpy(message, o->msgs[o->head], len);
		o->head = (o->head + 1) % MBX_SLOTS;
		o->count--;
	}
	pthread_mutex_unlock(&lock);
	return len;
}

/* The master stand-in: answers each EH API request, and every cycle counts one and, in OP,
 * loops the outputs back into the inputs as if the slaves echoed them. */
static void *run_master(void *arg)
{
	master *m = arg;
	MSG_IFAPI req, ans;
	for (;;)
	{
		unsigned short len = ntxReceiveRtData(m->mailbox, &req, 1);
		pthread_mutex_lock(&lock);
		TAG_RUNDATA *run = (TAG_RUNDATA *)objects[m->report]->mem;
		if (len == sizeof req)
		{
			memset(&ans, 0, sizeof ans);
			ans.woMsgID = req.woMsgID;
			int sem = find(T_SEMAPHORE, m->process, "SEM_ECATOPEN");
			switch (req.woMsgID)
			{
			case MSGID_EhOpen:
				if (sem < 0)
				{
					create(T_SEMAPHORE, m->process, "SEM_ECATOPEN", 0);
				}
				break;
			case MSGID_EhClose:
				if (sem > 0)
				{
					destroy(sem);
				}
				break;
			case MSGID_EhRqState:
				run->uiRequestState = req.dwArg[0];
				run->uiMasterState = req.dwArg[0];
				break;
			case MSGID_EhGetState:
				ans.dwArg[0] = run->uiMasterState;
				break;
			}
			post(req.mbdResp, &ans, sizeof ans);
		}
		run->uiCycleCount++;
		if (run->uiMasterState == STATE_OP)
		{
			memcpy(objects[m->vin]->mem, objects[m->vout]->mem, VIOS_SIZE);
		}
		pthread_mutex_unlock(&lock);
	}
	return NULL;
}

int ntxCreateRtProcess(int hLoc, const char *file, const char *arguments, void *attributes, unsigned flags)
{
	pthread_mutex_lock(&lock);
	object *loc = get(hLoc, T_LOCATION);
	int h = -1;
	if (loc && access(file, F_OK) != 0)
	{
		last_error = E_FILE_NOT_EXIST;
	}
	else if (loc && loc->master)
	{
		h = loc->master;
	}
	else if (loc)
	{
		master *m = calloc(1, sizeof *m);
		m->process = create(T_PROCESS, loc->root, "PRCS_RTECHDR", 0);
		m->report = create(T_SHARED_MEMORY, loc->root, "EH_REPORT", REPORT_SIZE);
		m->mailbox = create(T_MAILBOX, m->process, "MBD_EHAPI", 0);
		m->vin = create(T_SHARED_MEMORY, m->process, "MEM_VIOS_IN", VIOS_SIZE);
		m->vout = create(T_SHARED_MEMORY, m->process, "MEM_VIOS_OUT", VIOS_SIZE);
		TAG_RUNDATA *run = (TAG_RUNDATA *)objects[m->report]->mem;
		run->uiMasterState = STATE_INIT;
		run->uiCyclicTime = 1000;
		strcpy(run->chProductName0, "EtherCAT master stand-in");
		strcpy(run->chVersion0, "stand-in 1.0");
		pthread_t thread;
		pthread_create(&thread, NULL, run_master, m);
		pthread_detach(thread);
		h = loc->master = m->process;
	}
	pthread_mutex_unlock(&lock);
	return h;
}
