/*
 * STAND-IN for UB1394.dll, the 1394 bus driver of the adapter the SSIB is attached to (a device
 * driver; not here). Only the entry points the program calls. It opens the one adapter of the
 * simulated bus that QPVpSDK.c (linked in) holds, keeps the adapter's link registers and PHY
 * register 1, counts the nodes, and takes PHY config packets: the node named with the root holdoff
 * bit becomes root at the next bus reset.
 */
#include <stdint.h>
#include <string.h>

#define OID_NODE_COUNT 0x000A0006u
#define OID_LINK_REGISTER_ACCESS 0x0005000Eu
#define LINKCONTROL_SET 0xE0
#define LINKCONTROL_CLR 0xE4
#define PHY_CONTROL 0xEC
#define RH_BIT 0x00800000u

int SimNodeCount(void);
int SimAdapterNodeId(void);
void SimSetRoot(int nodeId);
void SimBusReset(void);

enum { OK = 0, FAILED = 1, NO_HANDLE = 4 };

static uint32_t link_regs[64];  /* by register offset / 4 */
static uint8_t phy_reg1, phy_read_pending;
static int adapter_open;

static uint32_t get32(const uint8_t *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }

static void put32(uint8_t *b, uint32_t v)
{
    b[0] = v & 0xFF; b[1] = (v >> 8) & 0xFF; b[2] = (v >> 16) & 0xFF; b[3] = v >> 24;
}

uint32_t C1394GetAdapters(uint8_t *guids, uint32_t maxAdapters)
{
    memset(guids, 0, 8);
    guids[0] = 0x1A;            /* the adapter's GUID */
    return maxAdapters > 0 ? 1 : 0;
}

uint32_t C1394OpenAdapter(uint8_t *guid, uint32_t client, int32_t *handle)
{
    if (guid[0] != 0x1A) { *handle = 0; return FAILED; }
    adapter_open = 1;
    *handle = 1;
    return OK;
}

uint32_t C1394CloseAdapter(int32_t *handle)
{
    if (*handle != 1 || !adapter_open) return NO_HANDLE;
    adapter_open = 0;
    *handle = 0;
    return OK;
}

/* Link register access: the register offset in byte 2, the value in bytes 4-7. For the PHY
 * control register, byte 5 0x81 asks for PHY register 1 and 0x41 writes byte 4 into it. */
uint32_t C1394SetInformation(uint32_t h, uint32_t oid, uint8_t *buf, uint32_t len)
{
    uint32_t v;
    if (h != 1 || !adapter_open) return NO_HANDLE;
    if (oid != OID_LINK_REGISTER_ACCESS || len < 8) return FAILED;
    v = get32(buf + 4);
    switch (buf[2]) {
    case LINKCONTROL_SET: link_regs[LINKCONTROL_SET / 4] |= v; break;
    case LINKCONTROL_CLR: link_regs[LINKCONTROL_SET / 4] &= ~v; break;
    case PHY_CONTROL:
        if ((buf[5] & 0xC0) == 0x40) phy_reg1 = buf[4];
        phy_read_pending = (buf[5] & 0xC0) == 0x80;
        break;
    default: link_regs[(buf[2] / 4) & 63] = v;
    }
    return OK;
}

uint32_t C1394QueryInformation(uint32_t h, uint32_t oid, uint8_t *buf, uint32_t len, uint32_t written, uint32_t required)
{
    if (h != 1 || !adapter_open) return NO_HANDLE;
    if (oid == OID_NODE_COUNT && len >= 4) {
        put32(buf, (uint32_t)SimNodeCount());
        return OK;
    }
    if (oid != OID_LINK_REGISTER_ACCESS || len < 8) return FAILED;
    if (buf[2] == PHY_CONTROL)
        put32(buf + 4, phy_read_pending ? (uint32_t)phy_reg1 << 16 | 0x8100 : 0);
    else
        put32(buf + 4, link_regs[(buf[2] == LINKCONTROL_CLR ? LINKCONTROL_SET : buf[2]) / 4 & 63]);
    return OK;
}

uint16_t C1394GetAdapterNodeID(uint32_t h) { return (uint16_t)(0xFFC0 | SimAdapterNodeId()); }

uint16_t C1394BusReset(uint32_t h, int32_t shortReset)
{
    if (h != 1 || !adapter_open) return NO_HANDLE;
    SimBusReset();
    return OK;
}

/* PHY packets come byte-swapped; a config packet with the R bit names the next root. */
uint32_t C1394TransmitRaw(uint32_t h, uint32_t *pkt, uint32_t bytes, int32_t hdrCrc, int32_t dataCrc, uint8_t speed)
{
    uint32_t q;
    if (h != 1 || !adapter_open) return NO_HANDLE;
    if (bytes < 8) return FAILED;
    q = __builtin_bswap32(pkt[0]);
    if (__builtin_bswap32(pkt[1]) != ~q) return FAILED;
    if ((q >> 30) == 0 && (q & RH_BIT))
        SimSetRoot((int)((q >> 24) & 0x3F));
    return OK;
}
