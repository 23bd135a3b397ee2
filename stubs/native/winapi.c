/* Stand-in for the Windows API functions (kernel32) that the parts' module start and unload
   reach on this machine: EncodePointer / DecodePointer, which hide a pointer behind a secret of
   the process and give it back. Built by the build (stubs/native/native.targets) as libwinapi.so
   and mapped by the parts' .dll.config. */
#include <stdint.h>
#include <unistd.h>

static uintptr_t cookie;

static uintptr_t secret(void)
{
    if (cookie == 0)
        cookie = ((uintptr_t) getpid() << 17) ^ (uintptr_t) &cookie ^ 0x5a5a5a5aU;
    return cookie;
}

void *EncodePointer(void *ptr) { return (void *) ((uintptr_t) ptr ^ secret()); }

void *DecodePointer(void *ptr) { return (void *) ((uintptr_t) ptr ^ secret()); }
