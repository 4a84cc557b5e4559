/*
 * STAND-IN for QPVpSDK.dll, the SDK of the SQT line cards (a device; not here). Only the entry
 * points the program calls. It simulates one 1394 adapter with an SQT frame of line cards:
 * register blocks, PHY port registers, RDACs, EEPROM, tone registers and the transmit, receive,
 * error and reset counters. Its state follows what the program writes: a card transmits only
 * while its port is enabled and its transmit counter is on, a port counts packets only while it
 * is enabled, enabling a counter clears it, and a register reads back what was written.
 *
 * Settings (environment): SQT_SIM_CARDS line cards (default 3), SQT_SIM_SSIB an SSIB board
 * (default 0), SQT_SIM_UUT 0 for no UUT on the ports (default 1), SQT_SIM_RDAC_LIMIT the RDAC
 * setting above which the UUT no longer receives cleanly (default 240: higher settings are
 * lower levels), SQT_SIM_UUT_SPEED the UUT's highest speed (0 S100 .. 3 S800, default 2),
 * SQT_SIM_UUT_PORTS the UUT's ports in SSIB mode (default 1). SimSetNodes(cards, ssib) changes the nodes and raises a bus reset. With an SSIB
 * the bus also holds a single-port UUT; UB1394.c (the 1394 bus driver stand-in) shares this bus.
 *
 * Output level: an RDAC setting r drives its transmitter at 1560 - 6 * r mV peak-to-peak across
 * the pair (r 0: 1560 mV, r 255: 30 mV), a plain straight line. SimOutputLevel() gives the level
 * of the RDAC written last, the output a scope probe is put on (the VISA stand-in measures it).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>

enum { STATUS_SUCCESS = 0, STATUS_NOT_FOUND, STATUS_UNSUCCESSFUL, STATUS_INVALID_PARAMETER, STATUS_NO_INIT };

#define MAX_CARDS 6
#define PKT_RATE 500.0      /* packets a second */
#define ERR_RATE 4.0        /* errors a second at a level the UUT cannot receive */

typedef void (*bus_reset_cb)(uint32_t adapter);

typedef struct {
    uint8_t phy[4][16];     /* PHY port registers of ports 0..3 */
    int port_disabled[4];
    uint8_t rdac[2];        /* RDAC 1 and 2 */
    uint8_t eemem[16];
    uint32_t en_cnt;        /* bit 0: transmit counter, bit 1: error counter */
    double tx, rx, err;     /* counters */
    double resets;          /* read-to-clear */
    uint32_t regs[8][16];   /* other register words of the card's blocks */
} card_t;

static int initialized, cards = 3, ssib, uut = 1, uut_speed = 2, uut_ports = 1, rdac_limit = 240;
static const char *profile = "";
static card_t card[MAX_CARDS + 1];
static uint32_t tones[4][8], tone_start;
static uint32_t block0[8][16];
static bus_reset_cb reset_cb;
static double last_time;
static int ssib_conns;          /* SSIB connections open: the first is the board, the second its responder */
static uint32_t ssib_regs[2][16];
static uint8_t resp_mem[64];    /* the UUT's responder memory, written and read by WBRraw / RBRraw */
static uint8_t *probed_rdac;    /* the RDAC written last */

/* The bus in SSIB mode: the adapter, the line cards, the SSIB and the UUT; a UUT of more ports
 * has its open port on the SSIB's responder PHY, a node of its own that answers block requests.
 * Node ids run from the UUT up to the adapter; the root always holds the highest id. */
enum { NODE_UUT, NODE_RESP, NODE_SSIB, NODE_ADAPTER, NODE_CARD };
static int responder(void) { return uut_ports > 1 ? NODE_RESP : NODE_UUT; }
static int root_kind = NODE_ADAPTER, pending_root = -1;

static int env_int(const char *name, int dflt)
{
    const char *v = getenv(name);
    return v ? atoi(v) : dflt;
}

static double now(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return tv.tv_sec + tv.tv_usec / 1e6;
}

static int port_up(int c, int p) { return uut && c >= 1 && c <= cards && !card[c].port_disabled[p]; }

/* Advances the counters by the time since the last call. */
static void advance(void)
{
    double t = now(), dt = t - last_time;
    int c, s;
    last_time = t;
    if (dt <= 0 || dt > 5)
        return;
    for (s = 1; s <= cards; s++) {
        if (!(card[s].en_cnt & 1) || !port_up(s, 2))
            continue;
        card[s].tx += PKT_RATE * dt;
        for (c = 1; c <= cards; c++) {
            if (c == s || !port_up(c, 2))
                continue;
            card[c].rx += PKT_RATE * dt;
            if ((card[c].en_cnt & 2) && card[s].rdac[1] > rdac_limit)
                card[c].err += ERR_RATE * dt;
        }
    }
}

static void start(void)
{
    int c, p;
    if (initialized)
        return;
    initialized = 1;
    cards = env_int("SQT_SIM_CARDS", 3);
    if (cards > MAX_CARDS) cards = MAX_CARDS;
    ssib = env_int("SQT_SIM_SSIB", 0);
    uut = env_int("SQT_SIM_UUT", 1);
    uut_speed = env_int("SQT_SIM_UUT_SPEED", 2);
    uut_ports = env_int("SQT_SIM_UUT_PORTS", 1);
    rdac_limit = env_int("SQT_SIM_RDAC_LIMIT", 240);
    for (c = 1; c <= MAX_CARDS; c++)
        for (p = 0; p < 4; p++) {
            card[c].phy[p][10] = 3 << 4;        /* max port speed S800 */
            card[c].port_disabled[p] = 1;
        }
    last_time = now();
}

static char *text(const char *s) { return strdup(s); }   /* the caller frees the string */

int VpInitialize(void) { start(); return STATUS_SUCCESS; }
void VpTerminate(void) { }
int VPGetAdapterCount(int *count) { start(); *count = 1; return STATUS_SUCCESS; }
char *VpGetStatus1394MessageString(void) { return text("1394 status: OK"); }
char *VpGetSerialStatusMessageString(void) { return text("serial status: OK"); }
int VpStartSerialService(void) { return STATUS_SUCCESS; }
int VpStopSerialService(void) { return STATUS_SUCCESS; }

void VpInitializeDeviceProfile(const char *idTag, uint8_t idType, uint32_t cfgId1, uint32_t cfgId2)
{
    profile = (idTag && strcmp(idTag, "SQT") == 0) ? "SQT" : "SSIB";
}

int VPDeviceCount(int adapter, uint32_t *count)
{
    start();
    if (adapter != 0) { *count = 0; return STATUS_NOT_FOUND; }
    *count = strcmp(profile, "SQT") == 0 ? (cards > 0) : (ssib > 0);
    return STATUS_SUCCESS;
}

int VPGetDeviceLabelList(int adapter, int *size, uint16_t *labels, uint8_t *blocks)
{
    uint32_t n, i;
    VPDeviceCount(adapter, &n);
    for (i = 0; i < n; i++) {
        labels[i] = (uint16_t)(strcmp(profile, "SQT") == 0 ? 1 + i : 0x10 + i);
        blocks[i] = 0;
    }
    *size = (int)n * 2;
    return STATUS_SUCCESS;
}

int SimNodeCount(void) { start(); return 1 + cards + (ssib ? 1 + (uut ? 1 : 0) + (uut && uut_ports > 1) : 0); }

/* The node id of the adapter, the SSIB or the UUT; 0x3F when it is not on the bus. */
int SimNodeId(int kind)
{
    int order[3 + MAX_CARDS], n = 0, i;
    start();
    if (ssib && uut) order[n++] = NODE_UUT;
    if (ssib && uut && uut_ports > 1) order[n++] = NODE_RESP;
    if (ssib) order[n++] = NODE_SSIB;
    for (i = 0; i < cards; i++) order[n++] = NODE_CARD;
    order[n++] = NODE_ADAPTER;
    for (i = 0; i < n; i++)
        if (order[i] == root_kind) { order[i] = order[n - 1]; order[n - 1] = root_kind; break; }
    for (i = 0; i < n; i++)
        if (order[i] == kind) return i;
    return 0x3F;
}

int SimAdapterNodeId(void) { return SimNodeId(NODE_ADAPTER); }

/* A PHY config packet with the root holdoff bit names the next root; a bus reset makes it root. */
void SimSetRoot(int nodeId)
{
    int k;
    for (k = NODE_UUT; k <= NODE_ADAPTER; k++)
        if (SimNodeId(k) == nodeId) pending_root = k;
}

void SimBusReset(void)
{
    if (pending_root >= 0) root_kind = pending_root;
    pending_root = -1;
}

/* Nodes: the adapter, one node a line card, and in SSIB mode the SSIB and the UUT. */
int VPGetPhyNodeIds(int adapter, uint64_t *ids)
{
    int n = SimNodeCount();
    *ids = n >= 64 ? ~0ULL : ((1ULL << n) - 1);
    return STATUS_SUCCESS;
}

int VPRegisterBusResetNotification(uint32_t adapter, bus_reset_cb cb) { reset_cb = cb; return STATUS_SUCCESS; }
int VPUnRegisterBusResetNotification(uint32_t adapter) { reset_cb = 0; return STATUS_SUCCESS; }

/* For a run or a test: change the nodes on the bus, as a card or the SSIB added or removed. */
void SimSetNodes(int lineCards, int ssibBoard)
{
    start();
    cards = lineCards < 0 ? 0 : (lineCards > MAX_CARDS ? MAX_CARDS : lineCards);
    ssib = ssibBoard;
    if (reset_cb)
        reset_cb(0);
}

int VPOpenConnectionCallback(int adapter, int *connNum, void *cb, uint32_t *hDevice)
{
    start();
    if (adapter == 0 && ssib && strcmp(profile, "SSIB") == 0) {
        *hDevice = ssib_conns++ ? 3 : 2;
        return STATUS_SUCCESS;
    }
    if (adapter != 0 || cards == 0) { *hDevice = 0; return STATUS_NOT_FOUND; }
    *connNum = 1;
    *hDevice = 1;
    return STATUS_SUCCESS;
}

int VPCloseConnection(uint32_t hDevice) { return hDevice ? STATUS_SUCCESS : STATUS_INVALID_PARAMETER; }
int VPCloseAllConnections(void) { ssib_conns = 0; return STATUS_SUCCESS; }

/* PHY register 8: connected, receive ok and disabled; 9: negotiated speed in bits 5-7, the lower
 * of the port's maximum speed (register 10, bits 4-6) and the UUT's, kept while a UUT is on the
 * port, enabled or not. */
static uint8_t phy_read(int c, int p, int reg)
{
    int spd = (card[c].phy[p][10] >> 4) & 0x07;
    if (reg == 8)
        return (uint8_t)((port_up(c, p) ? 0x06 : 0) | (card[c].port_disabled[p] ? 0x01 : 0));
    if (reg == 9)
        return (uint8_t)((card[c].phy[p][9] & 0x1F) | (uut && c >= 1 && c <= cards ? (spd < uut_speed ? spd : uut_speed) << 5 : 0));
    return card[c].phy[p][reg];
}

static void phy_write(int c, uint32_t data)
{
    int p = (data >> 12) & 0x03, reg = (data >> 8) & 0x0F;
    uint8_t val = data & 0xFF;
    if (!(data & 0x8000))
        return;
    if (reg == 8)
        card[c].port_disabled[p] = val & 0x01;
    else
        card[c].phy[p][reg] = val;
}

int VPReadDeviceRegConnection(uint32_t hDevice, uint8_t blk, uint8_t off, uint32_t *value)
{
    int c = blk / 8, inc = blk % 8, p;
    card_t *k;
    if (!hDevice) return STATUS_INVALID_PARAMETER;
    advance();
    *value = 0;
    if (hDevice >= 2) {
        /* SSIB: block 0 offset 0 its own node id, block 1 offset 4 the responder's node id */
        if (!ssib) return STATUS_NOT_FOUND;
        if (blk == 0 && off == 0) *value = (uint32_t)SimNodeId(NODE_SSIB);
        else if (blk == 1 && off == 4) *value = (uint32_t)SimNodeId(responder());
        else *value = ssib_regs[blk & 1][off & 15];
        return STATUS_SUCCESS;
    }
    if (blk >= 0x40 && blk < 0x44) { *value = tones[blk - 0x40][(off / 2) & 7]; return STATUS_SUCCESS; }
    if (c == 0) {
        *value = (blk == 1 && off == 4) ? (uint32_t)cards << 8 : block0[inc][off & 15];
        return STATUS_SUCCESS;
    }
    if (c > cards) return STATUS_NOT_FOUND;
    k = &card[c];
    switch (inc) {
    case 0: case 1:
        /* port 0 in block 0, ports 1 (offsets 0-6) and 2 (offsets 8-14) in block 1 */
        p = inc == 0 ? 0 : (off >= 8 ? 2 : 1);
        *value = ((uint32_t)phy_read(c, p, 8 + (off & 6)) << 8) | phy_read(c, p, 9 + (off & 6));
        break;
    case 2:
        if (off == 8) { *value = (uint32_t)k->resets & 0x0FFF; k->resets = 0; }
        else if (off == 0x0A || off == 0x0C || off == 0x0E) *value = 0;    /* port errors, read to clear */
        else *value = k->regs[2][off & 15];
        break;
    case 3:
        if (off == 2) *value = k->en_cnt;
        else if (off == 4) *value = (uint32_t)k->tx & 0xFFFF;
        else if (off == 6) *value = (uint32_t)k->err & 0xFFFF;
        else if (off == 8) *value = (uint32_t)k->rx & 0xFFFF;
        else if (off == 10) *value = 0;
        else *value = k->regs[3][off & 15];
        break;
    case 4:
        *value = ((uint32_t)k->eemem[off & 0x0E] << 8) | k->eemem[(off & 0x0E) + 1];
        break;
    case 5:
        *value = ((uint32_t)k->rdac[0] << 8) | k->rdac[1];
        break;
    default:
        *value = k->regs[inc][off & 15];
    }
    return STATUS_SUCCESS;
}

int VPWriteDeviceRegConnection(uint32_t hDevice, uint8_t blk, uint8_t off, uint32_t data, uint32_t *resp)
{
    int c = blk / 8, inc = blk % 8;
    card_t *k;
    if (!hDevice) return STATUS_INVALID_PARAMETER;
    advance();
    if (hDevice >= 2) {
        if (!ssib) return STATUS_NOT_FOUND;
        ssib_regs[blk & 1][off & 15] = data;    /* block 0 offset 0x0E: command, block 1: bias */
        return STATUS_SUCCESS;
    }
    if (blk >= 0x40 && blk < 0x44) { tones[blk - 0x40][(off / 2) & 7] = data; return STATUS_SUCCESS; }
    if (c == 0) {
        if (blk == 2 && off == 0) tone_start = data;
        block0[inc][off & 15] = data;
        return STATUS_SUCCESS;
    }
    if (c > cards) return STATUS_NOT_FOUND;
    k = &card[c];
    if (inc == 3 && off == 0) {
        phy_write(c, data);
    } else if (inc == 3 && off == 2) {
        if ((data & 1) && !(k->en_cnt & 1)) { k->tx = 0; k->rx = 0; }
        if ((data & 2) && !(k->en_cnt & 2)) k->err = 0;
        k->en_cnt = data & 3;
    } else if (inc == 6 && off == 0) {
        uint32_t cmd = data & 0xF000;
        int sel = (data >> 8) & 1;
        if (cmd == 0xB000) k->rdac[sel] = data & 0xFF;                   /* write RDAC */
        else if (cmd == 0x3000) k->eemem[(data >> 8) & 0x0F] = data & 0xFF; /* write EEPROM */
        else if (cmd == 0x2000) k->eemem[sel] = k->rdac[sel];                /* save RDAC */
        else if (cmd == 0xE000 && k->rdac[sel] < 255) k->rdac[sel]++;
        else if (cmd == 0x6000 && k->rdac[sel] > 0) k->rdac[sel]--;
        if (cmd == 0xB000 || cmd == 0xE000 || cmd == 0x6000)
            probed_rdac = &k->rdac[sel];
    } else {
        k->regs[inc][off & 15] = data;
    }
    return STATUS_SUCCESS;
}

/* The output level under the probe, in mV peak-to-peak; 0 before any RDAC is written. */
int SimOutputLevel(void) { return probed_rdac ? 1560 - 6 * *probed_rdac : 0; }

int VPReadDeviceRegConnectionW(uint32_t hDevice, uint8_t blk, uint8_t off, uint32_t *resp)
{
    return VPReadDeviceRegConnection(hDevice, blk, off, &resp[3]);
}

/* Reads by label address the same devices as the connections: labels from 0x10 are the SSIB. */
int VPReadDeviceRegVpLabel(int adapter, uint16_t label, uint16_t tlabel, uint8_t blk, uint8_t off, uint32_t *value)
{
    return VPReadDeviceRegConnection(label >= 0x10 ? 2 : 1, blk, off, value);
}

int VPWriteDeviceRegVpLabel(int adapter, uint16_t label, uint16_t tlabel, uint8_t blk, uint8_t off, uint16_t data, uint32_t *resp)
{
    return VPWriteDeviceRegConnection(label >= 0x10 ? 2 : 1, blk, off, data, resp);
}

/* Block write and read requests to a node: only the responder answers, from its memory. */
static int block_request(uint16_t phys, uint32_t length)
{
    start();
    if (!ssib || !uut || phys != (uint16_t)SimNodeId(responder())) return STATUS_NOT_FOUND;
    return length <= sizeof resp_mem ? STATUS_SUCCESS : STATUS_INVALID_PARAMETER;
}

int WBRraw(int adapter, uint16_t bus, uint16_t phys, uint64_t offset, uint8_t speed, uint32_t length, uint8_t *buf)
{
    int st = block_request(phys, length);
    if (st == STATUS_SUCCESS) memcpy(resp_mem, buf, length);
    return st;
}

int RBRraw(int adapter, uint16_t bus, uint16_t phys, uint64_t offset, uint8_t speed, uint32_t length, uint8_t *buf)
{
    int st = block_request(phys, length);
    if (st == STATUS_SUCCESS) memcpy(buf, resp_mem, length);
    return st;
}
