/*
 * Duplex contract of the capture pipe: BFSGUI starts and stops capture per finger, records
 * exceptions, deletes fingers and ends the operation, while the service reports progress back
 * through the callback.
 */
using System.ServiceModel;
using AlmeRa;

namespace Valronor.Uranus
{
    /// <summary>
    /// The capture pipe BFSGUI talks to; names and actions are those of BFSGUI's
    /// BFSPIPEServiceReference.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IBFSClientPIPECallback))]
    public interface IBFSClientPIPE
    {
        [OperationContract]
        int StartCapture(FINGERID fingerID);

        [OperationContract]
        int StopCapture();

        [OperationContract]
        void SetException(FINGERID fingerID, FingerException fingerException);

        [OperationContract]
        void DeleteFinger(FINGERID fingerID);

        /// <summary>
        /// One-way, so the caller goes on without waiting for the operation to end.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CancelOperation();

        [OperationContract(IsOneWay = true)]
        void Process();

        [OperationContract]
        FINGERID[] GetMandatoryFingers();
    }

    public interface IBFSClientPIPECallback
    {
        /// <summary>
        /// status carries AddImpression's finished flag: true once the finger's template has been
        /// stored.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ImageCaptured(FingerQuality quality, bool status, byte[] imageBuffer);

        [OperationContract(IsOneWay = true)]
        void DuplicatedFingersDetected(FINGERID fingerDuplicated);

        [OperationContract(IsOneWay = true)]
        void UpdateStatus(ProcessStatus status);
    }
}
