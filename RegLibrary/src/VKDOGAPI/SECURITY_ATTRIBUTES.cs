/*
 * Declares a struct with the Win32 security-attributes field layout, passed by ref to
 * RegCreateKeyEx.
 */
namespace VKDOGAPI
{
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public int lpSecurityDescriptor;
        public int bInheritHandle;
    }
}
