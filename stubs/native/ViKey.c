/* Stand-in for ViKey.dll, the ViKey dongle's library: a machine with no dongle plugged in.
   VikeyFind finds none, and every other call answers that there is no dongle. */
#define VIKEY_ERROR_NO_VIKEY 0x80000001u

unsigned int VikeyFind(unsigned int *pdwCount)
{
    *pdwCount = 0;
    return VIKEY_ERROR_NO_VIKEY;
}

#define NO_VIKEY(name) unsigned int name() { return VIKEY_ERROR_NO_VIKEY; }
NO_VIKEY(VikeyGetHID)
NO_VIKEY(VikeyGetType)
NO_VIKEY(VikeyUserLogin)
NO_VIKEY(VikeyAdminLogin)
NO_VIKEY(VikeyResetPassword)
NO_VIKEY(VikeyLogoff)
NO_VIKEY(VikeyReadData)
NO_VIKEY(VikeyWriteData)
NO_VIKEY(ViKeyRandom)
NO_VIKEY(VikeySeed)
NO_VIKEY(VikeySetSoftIDString)
NO_VIKEY(VikeyGetSoftIDString)
NO_VIKEY(ViKeySetModule)
NO_VIKEY(ViKeyCheckModule)
NO_VIKEY(ViKeyDecraseModule)
NO_VIKEY(Vikey3DesSetKey)
NO_VIKEY(Vikey3DesEncrypt)
NO_VIKEY(Vikey3DesDecrypt)
NO_VIKEY(VikeySetPtroductName)
NO_VIKEY(VikeyGetPtroductName)
NO_VIKEY(VikeyGetTime)
