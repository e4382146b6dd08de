/* Stand-in for the accounting systems' SDK DLLs, which belong to Windows host programs that
   these machines lack: mgw_sdk.dll (AdminPAQ and Facturación) and MGWServicios.dll (Comercial)
   are both built from this file. Only the entry points that Program.cs calls are here. */

int fSetNombrePAQ(const char *aNombrePAQ)
{
    return 0;
}

void fTerminaSDK(void)
{
}
