// Stand-in for the IAppServer interface of the MIDAS type library (midas.dll),
// which a Delphi installation brings in as a COM interop assembly.
using System;

namespace Midas
{
    public interface IAppServer
    {
        Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);

        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        Object AS_DataRequest(string ProviderName, Object Data);

        Object AS_GetProviderNames();

        Object AS_GetParams(string ProviderName, ref Object OwnerData);

        Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData);

        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
