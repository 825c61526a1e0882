/*
 * Stand-in for the native P6CUtilLib1.dll, which cannot be had on this platform.
 * Built as libP6CUtilLib1.so, which Mono loads for DllImport("P6CUtilLib1.dll").
 * It reads the Subsystem field of a PE image's optional header; 0 (unknown) on any failure.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define SUBSYSTEM_UNKNOWN 0u

static uint32_t ReadLE(const unsigned char *pbytes, int pcount)
{
    uint32_t uintValue = 0;
    while (pcount-- > 0)
        uintValue = (uintValue << 8) | pbytes[pcount];
    return uintValue;
}

/* MZ at 0, the PE header offset at 0x3C, PE\0\0 there, Subsystem 68 bytes into the optional header. */
static uint32_t SubsystemOfFile(const char *pszPath)
{
    unsigned char abytHeader[4];
    uint32_t uintSubsystem = SUBSYSTEM_UNKNOWN;
    FILE *pFile = fopen(pszPath, "rb");
    if (pFile == NULL)
        return SUBSYSTEM_UNKNOWN;
    if (fread(abytHeader, 1, 2, pFile) == 2 && memcmp(abytHeader, "MZ", 2) == 0
        && fseek(pFile, 0x3C, SEEK_SET) == 0 && fread(abytHeader, 1, 4, pFile) == 4)
    {
        long lngPeOffset = (long)ReadLE(abytHeader, 4);
        if (fseek(pFile, lngPeOffset, SEEK_SET) == 0 && fread(abytHeader, 1, 4, pFile) == 4
            && memcmp(abytHeader, "PE\0\0", 4) == 0
            && fseek(pFile, lngPeOffset + 4 + 20 + 68, SEEK_SET) == 0
            && fread(abytHeader, 1, 2, pFile) == 2)
        {
            uintSubsystem = ReadLE(abytHeader, 2);
        }
    }
    fclose(pFile);
    return uintSubsystem;
}

/* The path comes as null-terminated UTF-16; the file system wants UTF-8. */
uint32_t GetExeSubsystemW_WW(const uint16_t *plpExeName)
{
    char szPath[4096];
    size_t cbUsed = 0;
    if (plpExeName == NULL)
        return SUBSYSTEM_UNKNOWN;
    for (; *plpExeName != 0; plpExeName++)
    {
        uint32_t uintCode = *plpExeName;
        if (uintCode >= 0xD800 && uintCode < 0xDC00 && plpExeName[1] >= 0xDC00 && plpExeName[1] < 0xE000)
        {
            uintCode = 0x10000 + ((uintCode - 0xD800) << 10) + (*++plpExeName - 0xDC00);
        }
        if (cbUsed + 5 > sizeof szPath)
            return SUBSYSTEM_UNKNOWN;
        if (uintCode < 0x80)
        {
            szPath[cbUsed++] = (char)uintCode;
        }
        else if (uintCode < 0x800)
        {
            szPath[cbUsed++] = (char)(0xC0 | (uintCode >> 6));
            szPath[cbUsed++] = (char)(0x80 | (uintCode & 0x3F));
        }
        else if (uintCode < 0x10000)
        {
            szPath[cbUsed++] = (char)(0xE0 | (uintCode >> 12));
            szPath[cbUsed++] = (char)(0x80 | ((uintCode >> 6) & 0x3F));
            szPath[cbUsed++] = (char)(0x80 | (uintCode & 0x3F));
        }
        else
        {
            szPath[cbUsed++] = (char)(0xF0 | (uintCode >> 18));
            szPath[cbUsed++] = (char)(0x80 | ((uintCode >> 12) & 0x3F));
            szPath[cbUsed++] = (char)(0x80 | ((uintCode >> 6) & 0x3F));
            szPath[cbUsed++] = (char)(0x80 | (uintCode & 0x3F));
        }
    }
    szPath[cbUsed] = '\0';
    return SubsystemOfFile(szPath);
}

/* The process's own image; under Mono that is the runtime, so the managed program on its command line counts. */
uint32_t GetProcessSubsystem_WW(void)
{
    char szArgs[8192];
    size_t cbArgs, ibArg;
    uint32_t uintSubsystem = SubsystemOfFile("/proc/self/exe");
    FILE *pCmdLine;
    if (uintSubsystem != SUBSYSTEM_UNKNOWN)
        return uintSubsystem;
    pCmdLine = fopen("/proc/self/cmdline", "rb");
    if (pCmdLine == NULL)
        return SUBSYSTEM_UNKNOWN;
    cbArgs = fread(szArgs, 1, sizeof szArgs - 1, pCmdLine);
    fclose(pCmdLine);
    szArgs[cbArgs] = '\0';
    for (ibArg = 0; ibArg < cbArgs; ibArg += strlen(szArgs + ibArg) + 1)
    {
        uintSubsystem = SubsystemOfFile(szArgs + ibArg);
        if (uintSubsystem != SUBSYSTEM_UNKNOWN)
            return uintSubsystem;
    }
    return SUBSYSTEM_UNKNOWN;
}
