using System;
using System.Runtime.InteropServices;

namespace KnmParswBD
{
    [ComVisible(true)]
    [Guid("93E22AF4-5F30-41EE-8941-63C9D3DFF378")]
    public interface IKnmParsw
    {
        void Set_Appserver(String appServer, String serviceName);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    [ComVisible(true)]
    [Guid("21CC105B-D0A0-4AB5-A655-1EDC8E6E702F")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KnmParswBD.KnmParsw")]
    public class KnmParsw:IKnmParsw, Midas.IAppServer, IDisposable
    {
        ServiceReference.IKnmParswWCF com; 
        private object g_data_in;

        private object g_data_out;
        private String g_Txterror;
        private String g_appServer;
        private String g_serviceName;

        /// <summary>
        /// This is the text shown to the COM caller when a timeout or lost connection is not
        /// retried. It is appended after the exception type name.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KnmParsw()
        {
            
        }

        /// <summary>
        /// Rebuilds the channel from the values kept by Set_Appserver and replays the last
        /// ProgramLogin input, so both must have run once before any retry path reaches here. The
        /// contract requires a session, so a new channel starts unauthenticated and the login has
        /// to be sent again before the retried call.
        /// </summary>
        void InicializaServer() {
            Set_Appserver(g_appServer,g_serviceName);
            // Only a login result of 1 counts as failure here. A transport failure inside
            // ProgramLogin returns 0, so this does not throw and the caller's retry goes ahead on
            // the new channel.
            if (ProgramLogin(g_data_in , out g_data_out, out g_Txterror) == 1) {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(String appServer, String serviceName)
        {
            g_appServer = appServer;
            g_serviceName = serviceName;
            // The channel is replaced each time this method is called, and every later call uses
            // the new one; the previous channel is aborted so its connection is released. The
            // arguments are also saved so InicializaServer can rebuild the same channel.
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKnmParswWCF>(appServer, serviceName).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object retObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is turned into DBNull so the COM caller gets an empty variant and
                // not a null object.
                return retObj == null ? DBNull.Value : retObj;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
               // Retries once. An exception from the reconnect or from the second call is not
               // caught by the sibling catch clauses, so it reaches the COM caller unwrapped.
               InicializaServer();
                 object retObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                 return retObj == null ? DBNull.Value : retObj; 
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object retObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return retObj == null ? DBNull.Value : retObj; 
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The client may pass no command text or a DBNull for the parameters. Both are
            // normalised to empty strings before the call.
            if ( CommandText == null ) CommandText ="";
            if ( Params is DBNull) Params = "";
            object[] arrParams;
            // The service expects object[]. A single non-array value, including the empty string
            // from the line above, is sent as a one-element array.
            if ( Params is object[] && !(Params is DBNull)) 
                arrParams = (object[])Params ;
            else
            {
                arrParams = new object[1]; arrParams[0] = Params;   
            }
             
            try
            {
                var retobject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // The caller's Params is always overwritten with an empty string after a
                // successful call. Any changes the service makes to arrParams are not passed back.
                Params = "";
                return retobject;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                var retobject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = ""; 
                return retobject;
                 
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var retobject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return retobject;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(String ProviderName, object Data)
        {
            object[] Datos = null;
            try
            {
                // DBNull becomes a one-element array holding an empty string. Any other non-array
                // value fails the cast, and the general catch reports it as a COMException.
                if (!(Data is DBNull))
                    Datos = (object[])Data;
                else
                {
                    Datos = new object[1];
                    Datos[0] = "";
                }
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Datos);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {                
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            // This call is never retried after a lost connection. Every failure, including a
            // CommunicationException, becomes a COMException.
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public int ProgramLogin(object p_data_in,out object p_data_out,out string p_txtError) {
            try{
                // Stored before the cast and the call, so a later reconnect replays this exact
                // input even if this login attempt failed.
                g_data_in = p_data_in;
                Object[] Datos = (Object[])p_data_in;
                Object[] dData_Out;
                int Result = com.ProgramLogin(Datos, out dData_Out , out p_txtError );
                p_data_out = dData_Out;
                return Result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException( ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT) {
            try{
                Object[] Datos;
                // DBNull is sent as a one-element array holding an empty string. Other input must
                // already be an object array, or the general catch reports the cast failure.
                if ( pDataIN is DBNull ) {
                    Datos = new Object[1];
                    Datos[0]="";
                }
                else
                    Datos = (Object[])pDataIN;

                Object[] dData_Out;
                int Result = com.Generic(Datos, out  dData_Out );
                pDataOUT = dData_Out;
                return Result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor() {
            try{
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg) {
            try{
                com.ActualizarSalidas(pStCodProg );
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
           catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try {
                object[] Datos = (object[])pArrPrograma;
                object[] Datos_Out;
                com.BuscarPathProgramaArreglo(Datos, pStParams , pStTipUsua , pStCodUsua , out  Datos_Out);
                pDataOUT = Datos_Out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN) {
            try
            {
                object[]Datos = (object[])pDataIN;
                return com.GenerarRMT(Datos);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN) {
            try
            {
                object[]Datos = (object[])pDataIN;
                com.AsignaEmpresa(Datos);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            try{
                Object[] Datos = (object[])pDataIN;
                Object[] Datos_Out;
                int Result = com.EjecutarSQL(Datos, out Datos_Out, out pStError);
                pDataOUT = Datos_Out;
                return Result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After the reconnect, the input is cast again and the call is sent once more. Any
                // exception from this second attempt propagates without being wrapped.
                InicializaServer();              
                Object[] Datos = (Object[])pDataIN;
                Object[] Datos_Out;
                int Result = com.EjecutarSQL(Datos, out Datos_Out, out pStError);
                pDataOUT = Datos_Out;
                return Result;
            }
            catch (System.TimeoutException )
            {
                InicializaServer();              
                Object[] Datos = (Object[])pDataIN;
                Object[] Datos_Out;
                int Result = com.EjecutarSQL(Datos, out Datos_Out, out pStError);
                pDataOUT = Datos_Out;
                return Result;
            }
            catch(System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel has to be aborted, because Close on it throws. A channel in
                // any other state is closed gracefully.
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

    }
}
