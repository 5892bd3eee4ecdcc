/*
 * Declares the COM-visible operations of the KGdPemai client. Their object and out parameters are
 * COM-friendly, and the implementing class converts them to the object[] arrays that the WCF
 * service contract expects.
 */
using System;
using System.Runtime.InteropServices;

namespace KGdPemaiBD
{
    [Guid("8C13A438-882A-4B8A-B429-C9500DE83DC7"), ComVisible(true)]

    public interface IKGdPemai

    {
        /// <summary>
        /// Call this before the others, because it builds the service channel that they all use.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStServicio);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        
    }
}
