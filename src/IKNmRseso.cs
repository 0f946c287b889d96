/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach the
 * wrapper's operations other than the IAppServer ones. Array arguments travel as untyped object
 * values, which the implementing class casts to object arrays before passing them on.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmRsesoBD
{
    [ComVisible(true), Guid("00509806-73ED-4D87-9FC8-F2884FCE6A78")]
    public interface IKNmRseso
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua
            , string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
