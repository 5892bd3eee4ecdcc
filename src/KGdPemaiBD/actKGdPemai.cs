/*
 * Exposes a COM-visible object that forwards each Midas app-server call and each IKGdPemai
 * operation to a WCF channel held in com. On the way it turns COM values such as DBNull or single
 * values into the object[] shapes the service contract expects. Set_Appserver must run first to
 * create the channel, and ProgramLogin should follow, since it records the login data that
 * InicializaServer replays. Six of the seven AS_ methods (all but AS_Execute) recover from a
 * CommunicationException by rebuilding the channel, logging in again and retrying once. Most other
 * failures reach the COM caller as a COMException, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

using KGdPemaiBD.ServiceReference;

namespace KGdPemaiBD
{
    /// <summary>
    /// AutoDual exposes the public members for both early- and late-bound COM clients, and the
    /// ProgId lets scripts create the object by name.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("ABFB8116-7656-481B-8B28-D0548FC2BFBF"), ProgId("KGdPemaiBD.KGdPemai")]


    public class KGdPemai : Midas.IAppServer,IKGdPemai, IDisposable

    {

        /// <summary>
        /// Channel created by Set_Appserver and null until then, so calls made earlier fail and are
        /// mostly reported through the general catch blocks as a COMException.
        /// </summary>
        private IAppServiceContract com;

        /// <summary>
        /// Login payload kept by ProgramLogin so that InicializaServer can repeat the same login on
        /// a freshly built channel.
        /// </summary>
        private object g_data_in;

        /// <summary>
        /// g_data_out and g_Txterror receive the output and error text of the login replayed by
        /// InicializaServer.
        /// </summary>
        private object g_data_out;

        private string g_Txterror;

        /// <summary>
        /// User-facing text appended to timeout errors, and in the non-AS_ methods also to
        /// communication errors, in place of the exception's own message.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// g_servidor and g_servicio hold the values last passed to Set_Appserver, which
        /// InicializaServer reuses to rebuild the channel.
        /// </summary>
        private string g_servidor;

        private string g_servicio;

        /// <summary>
        /// The catch order matters here. FaultException derives from CommunicationException, so it
        /// is caught first and service faults pass through as a COMException instead of triggering
        /// a reconnect.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta,int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try 
            {
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than a null reference.
                return (data == null)? DBNull.Value : data;
            }
            catch (FaultException fex) 
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex) 
            {
                // Rebuilds the channel, logs in again, then retries once. The retry sits outside
                // any try, so a second failure reaches the caller as the raw exception.
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (data == null) ? DBNull.Value : data;
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName,int Count, out int RecsOut, int Options, string CommandText, ref object Params,ref object OwnerData)
        {

                // A null command text is sent to the service as an empty string.
                if (CommandText == null)
                {
                    CommandText = "";
                }

                // A DBNull Params becomes "" and is then wrapped below, so the service receives
                // the one-element array {""}.
                if (Params is System.DBNull)
                {
                    Params = "";
                }

                object[] oParams;
                // An object[] passes through unchanged, while any other value is wrapped in a
                // one-element array; for example Params = 5 is sent as {5}.
                if (Params is object[])
                    oParams = (object[])Params;
                else
                {
                    oParams = new object[1];
                    oParams[0] = Params;
                }
                object data;
                try 
                {
                    data = com.AS_GetRecords(ProviderName,Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                    // Params is reset to "" after the call, so values the service writes back into
                    // oParams do not reach the caller; only RecsOut and OwnerData come back.
                    Params = "";
                    return data;
                }
                catch (FaultException fex) 
                {
                    throw new COMException(fex.Message);
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    InicializaServer();
                    data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                     Params = "";
                     return data;
                }
                catch (TimeoutException timeProblem)
                {
                    throw new COMException(timeProblem.GetType().FullName + this.Message);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }

        }

        public Object AS_DataRequest(string ProviderName, Object Data) 
        {
                
                object[] oDatos;
                // The cast sits before the try, so a Data value that is neither DBNull nor
                // object[] raises InvalidCastException directly rather than a COMException.
                if (!(Data is System.DBNull))
                {
                    oDatos = (object[])Data;
                }
                else
                {
                    // DBNull input is sent as the one-element array {""}.
                    oDatos = new object[1];
                    oDatos[0] = "";
                }
                try
                {
                    return com.AS_DataRequest(ProviderName, oDatos);
                }
                catch (FaultException fex)
                {
                    throw new COMException(fex.Message);
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    InicializaServer();
                    return com.AS_DataRequest(ProviderName, oDatos);
                }
                catch (TimeoutException timeProblem)
                {
                    throw new COMException(timeProblem.GetType().FullName +this.Message );
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }

        }

        public Object AS_GetProviderNames()
        {
            try
            {
                // Same reconnect-and-retry-once pattern as AS_ApplyUpdates, with no result
                // conversion.
                return com.AS_GetProviderNames();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData) 
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Unlike the other AS_ methods, a CommunicationException here is not retried; it is
        /// rethrown as a COMException carrying its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) 
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Leaves every field unset, so COM clients must call Set_Appserver before any other
        /// member.
        /// </summary>
        public KGdPemai()
        {

        }

        /// <summary>
        /// Recreates the channel from the stored server and service, then replays the stored login.
        /// A non-zero login result throws a COMException with the error text, so the caller's retry
        /// never runs. For example, a login timeout makes ProgramLogin return 1 and ends here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new COMException(g_Txterror);
            }

        }

        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            // Each call replaces com with a new channel built from these two values.
            com = new ServiceWrapper<IAppServiceContract>(pStServidor, pStServicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; any other
        /// state is closed normally. The casts assume the channel object also implements
        /// IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {

                // Stored before the call, so even a failed login replaces the data that
                // InicializaServer will replay.
                g_data_in = p_data_in;
                // The cast is inside the try, so a non-array input ends as a COMException carrying
                // the cast error's message.
                object[] oData = (object[])p_data_in;
                object[] poDatos;
                int iret = com.ProgramLogin(oData, out poDatos, out p_txtError);
                p_data_out = poDatos;
                return iret;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                if (((System.ServiceModel.IClientChannel)com).State != System.ServiceModel.CommunicationState.Opened)
                {
                    throw new COMException(ex.Message);
                }
                else
                {
                    throw new COMException(ex.Message);
                }
            }
            catch (TimeoutException timeProblem)
            {
                // A timeout is reported through the return value rather than an exception:
                // p_data_out becomes 0, p_txtError gets the timeout text, and the method returns
                // 1.
                p_data_out = 0;
                p_txtError = timeProblem.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// No reconnect is attempted here; a CommunicationException is rethrown with Message
        /// appended.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] oData;
                // DBNull input is sent as {""}. Any other non-array input fails the cast before
                // the try and escapes as InvalidCastException.
                if (pDataIN is System.DBNull)
                {
                    oData = new object[1];
                    oData[0] = "";
                }
                else
                {
                    oData = (object[])pDataIN;                
                }

                try
                {
                    object[] poDatos;
                    int iRet = com.Generic(oData, out poDatos);
                    pDataOUT = poDatos;
                    return iRet;
                }
                catch (FaultException fex)
                {
                    throw new COMException(fex.Message);
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    throw new COMException(ex.GetType().FullName + this.Message);
                }
                catch (TimeoutException timeProblem)
                {
                    throw new COMException(timeProblem.GetType().FullName + this.Message);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }
        }

        /// <summary>
        /// This and the methods below make one call with no retry. Communication errors and
        /// timeouts both become a COMException naming the exception type, two spaces and Message.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]. A failed cast is caught by the general handler
                // and reported as a COMException with the type name and message.
                object[] oPrograma = (object[])pArrPrograma;  
                object[] poData;
                com.BuscarPathProgramaArreglo(oPrograma,pStParams,pStTipUsua, pStCodUsua, out poData);
                pDataOUT = poData;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {

                // The cast is inside the try, so a non-array pDataIN becomes a COMException.
                object[] oDatos = (object[])pDataIN;  
                return com.GenerarRMT(oDatos);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {

                // Same handling as GenerarRMT; this method passes back nothing.
                object[] oDatos = (object[])pDataIN;  
                com.AsignaEmpresa(oDatos);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            
            try
            {
                // pDataOUT and pStError are filled only when the service call returns. Every
                // failure path throws, so the caller never reads them after an error.
                object[] oDatos = (object[])pDataIN;  
                object[] poDatos;
                int iRet = com.EjecutarSQL(oDatos, out poDatos,out pStError);
                pDataOUT = poDatos;
                return iRet;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeProblem)
            {
                throw new COMException(timeProblem.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

    }

}
