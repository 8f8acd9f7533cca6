/*
 * Declares the duplex callback operations the server can invoke on a connected client: a liveness
 * check, a login result code, a call number, and debug, info and error log messages.
 */
using System.ServiceModel;

namespace QualaTix.KtCallManager.Transport
{
    [ServiceContract]
    public interface IRequestClientContract
    {
        [OperationContract]
        bool IsActive();

        [OperationContract]
        void SendLoginResult(int result);

        [OperationContract]
        void SendCidData(string callNumber);

        [OperationContract]
        void SetDebugLog(string message);

        [OperationContract]
        void SetInfoLog(string message);

        [OperationContract]
        void SetErrorLog(string message);
    }
}
