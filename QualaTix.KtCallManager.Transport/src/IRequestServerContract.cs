/*
 * Declares the session-required service a client calls, with IRequestClientContract as the
 * callback channel the server uses to reach back to that client.
 */
using System.ServiceModel;

namespace QualaTix.KtCallManager.Transport
{
    [ServiceContract(SessionMode = SessionMode.Required,
        CallbackContract = typeof(IRequestClientContract))]
    public interface IRequestServerContract
    {
        [OperationContract]
        bool IsActive();

        [OperationContract]
        void Show();

        [OperationContract]
        void WcfClientAlive();
    }
}
