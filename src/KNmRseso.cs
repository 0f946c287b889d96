/*
 * Exposes a WCF session service to COM clients both as the Midas IAppServer interface and as a set
 * of named operations, forwarding every call through one channel. Set_Appserver must run first to
 * build the channel, then ProgramLogin, whose input is kept so InicializaServer can rebuild the
 * channel and replay the login after a failure. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL
 * retry on communication and timeout failures; the other AS_ calls except AS_Execute retry only on
 * communication failures. ProgramLogin reports failures through its return value, and the
 * remaining methods turn them into COMException messages.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Midas;

namespace KNmRsesoBD
{
    /// <summary>
    /// AutoDual also exposes the class's own members on a dual interface to COM clients. One
    /// instance holds one channel and one login, so all calls made on an instance share that state.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("C702B623-4261-48A5-A1FF-81B44B27B10D"), ProgId("KNmRsesoBD.KNmRseso")]
    public class KNmRseso : IKNmRseso, IAppServer, IDisposable
    {
        /// <summary>
        /// The channel is replaced each time Set_Appserver runs, including during a reconnect, so
        /// every call uses whatever channel was built last; the one it replaces is aborted.
        /// </summary>
        private ServiceReference.IKNmRsesoWCF com;

        //INICIALIZAR SERVER
        private object g_data_in;
        /// <summary>
        /// g_data_out and g_Txterror only receive the results of the login replayed by
        /// InicializaServer; g_Txterror becomes the COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// These hold the endpoint values from the last Set_Appserver call, which are reused as
        /// they are to rebuild the channel on reconnect.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Forwards to the service and maps a null result to DBNull.Value, which COM interop hands
        /// back as a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Catch order matters. FaultException derives from CommunicationException, so it must
            // come first to be reported as a server error instead of triggering a reconnect.
            // TimeoutException is not a CommunicationException and needs its own clause.
            try
            {
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return val;
                }
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and replays the login, then calls once more outside any try, so a
                // second failure reaches the caller as its own exception type rather than a
                // COMException. ErrorCount and OwnerData are filled by this call.
                InicializaServer();
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return val;
                }
            }
            catch (TimeoutException )
            {
                InicializaServer();
                var val = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return val;
                }
            }
            catch (Exception e2)
            {
                // Any other exception becomes a COMException whose message is the exception type's
                // full name joined directly to its message, with no separator.
                throw new COMException(e2.GetType().FullName + e2.Message);
            }
        }

        /// <summary>
        /// Normalises COM input before forwarding, because the service takes Params as an object
        /// array. A DBNull Params becomes "" and any non-array value is wrapped in a one-element
        /// array. For example, Params = 5 is sent as {5}, DBNull is sent as {""}, and an object
        /// array is passed as it is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] P;
            if (Params is object[] && !(Params is DBNull))
            {
                P = ((object[])Params);
            }
            else
            {
                P = new object[1];
                P[0] = Params;
            }

            try
            {
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                // Params is reset to "" after the call, so values the service writes back into P
                // are not returned to the COM caller; only the result, RecsOut and OwnerData carry
                // data back.
                Params = "";
                return val;
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again, then resends the same P array; the
                // timeout clause below does the same.
                InicializaServer();
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return val;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var val = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return val;
            }
            catch (Exception e2)
            {
                throw new COMException(e2.GetType().FullName + e2.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is sent as {""}. Any other value must already be an object array, and the
        /// cast sits outside the try, so a non-array raises InvalidCastException directly instead
        /// of a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _Data;

            if (!(Data is DBNull))
            {
                _Data = ((object[])Data);
            }
            else
            {
                _Data = new object[1];
                _Data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                // Only a communication failure reconnects and retries; a timeout is reported with
                // the inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _Data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e3)
            {
                throw new COMException(e3.GetType().FullName + e3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException )
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e4)
            {
                throw new COMException(e4.GetType().FullName + e4.Message);
            }
        }

        /// <summary>
        /// Follows the same error policy as AS_DataRequest: it retries after a reconnect on a
        /// communication failure and reports the inactivity message on a timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e5)
            {
                throw new COMException(e5.GetType().FullName + e5.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e6)
            {
                throw new COMException(e6.GetType().FullName + e6.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication failure becomes a COMException carrying only its
        /// message, and a timeout becomes the type name followed by the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e7)
            {
                throw new COMException(e7.GetType().FullName + e7.Message);
            }
        }

        /// <summary>
        /// The input is stored before the cast so InicializaServer can replay exactly this login on
        /// a new channel. It is kept even when the call then fails.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException here, which the last clause turns
                // into a COMException carrying only the message.
                object[] _pDataIN = ((object[])p_data_in);
                object[] _pDataOUT;
                var programLogin = com.ProgramLogin(_pDataIN, out _pDataOUT, out p_txtError);
                p_data_out = _pDataOUT;
                return programLogin;
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                // Communication and timeout failures are reported in band: the method returns 1,
                // sets p_data_out to a boxed 0 and uses the exception message as the error text.
                // InicializaServer checks for that 1 to detect a failed relogin.
                p_data_out = 0;
                p_txtError = e2.Message;
                return 1;
            }
            catch (TimeoutException e3)
            {
                p_data_out = 0;
                p_txtError = e3.Message;
                return 1;
            }
            catch (Exception e8)
            {
                throw new COMException(e8.Message);
            }
        }

        /// <summary>
        /// A DBNull input is sent as {""}. The cast of any other value happens before the try, so a
        /// non-array input surfaces as InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;

            if (pDataIN is DBNull)
            {
                _pDataIN = new object[1];
                _pDataIN[0] = "";
            }
            else
            {
                _pDataIN = ((object[])pDataIN);
            }

            try
            {
                object[] _pDataOUT;

                var generic = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;

                return generic;
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                // Unlike most AS_ calls, Generic never reconnects. Communication and timeout
                // failures both report the inactivity message, which asks the user to log in
                // again.
                throw new COMException(e2.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception e9)
            {
                throw new COMException(e9.GetType().FullName + e9.Message);
            }
        }

        /// <summary>
        /// Spanish text saying the inactivity time was exceeded and asking the user to log in
        /// again. It is appended after the exception type name for communication and timeout
        /// failures.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// This method and the four after it share one policy with no reconnect. Every error except
        /// a fault is reported as the exception type name, two spaces, and then either the
        /// inactivity text or the exception message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + e3.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e4)
            {
                throw new COMException(e4.GetType().FullName + "  " + e4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array pArrPrograma becomes a COMException
                // through the last clause.
                object[] _pArrPrograma = ((object[])pArrPrograma);
                object[] _pDataOUT;

                com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e5)
            {
                throw new COMException(e5.GetType().FullName + "  " + e5.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _pDataIN = ((object[])pDataIN);
                return com.GenerarRMT(_pDataIN);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e6)
            {
                throw new COMException(e6.GetType().FullName + "  " + e6.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _pDataIN = ((object[])pDataIN);
                com.AsignaEmpresa(_pDataIN);
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException e2)
            {
                throw new COMException(e2.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e3)
            {
                throw new COMException(e3.GetType().FullName + "  " + e3.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting on both communication and timeout failures, re-casting
        /// pDataIN and calling again outside any try.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataIN = ((object[])pDataIN);
                object[] _pDataOUT;
                int ejecutarSQL = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return ejecutarSQL;
            }
            catch (FaultException e1)
            {
                throw new COMException(e1.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] _pDataIN = ((object[])pDataIN);
                object[] _pDataOUT;
                int ejecutarSQL = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return ejecutarSQL;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _pDataIN = ((object[])pDataIN);
                object[] _pDataOUT;
                int ejecutarSQL = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return ejecutarSQL;
            }
            catch (Exception e5)
            {
                throw new COMException(e5.GetType().FullName + "  " + e5.Message);
            }
        }

        /// <summary>
        /// Leaves the channel null. Set_Appserver must be called before anything is forwarded;
        /// otherwise the call on com throws NullReferenceException, which the catch-all clauses
        /// turn into a COMException.
        /// </summary>
        public KNmRseso()
        {
                
        }

        /// <summary>
        /// Rebuilds the channel from the values of the last Set_Appserver call and replays the
        /// stored login. The contract requires a session, so the new channel opens a new session,
        /// and the login is replayed on it. A relogin that returns 1 becomes a COMException
        /// carrying its error text, which ends the retry in the caller. Both Set_Appserver and
        /// ProgramLogin must have run before this is called.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores the endpoint values first so a later reconnect can reuse them. It then aborts
        /// rather than closes the old channel, because Close on a faulted channel throws, while
        /// Abort tears it down at once.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }

            com = new ServiceWrapper<ServiceReference.IKNmRsesoWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Closes the channel gracefully unless it has faulted; in that case Close would throw, so
        /// the channel is aborted instead. com is not cleared, and when there is no channel nothing
        /// happens.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
