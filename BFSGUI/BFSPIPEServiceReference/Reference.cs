namespace BFSGUI.BFSPIPEServiceReference {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BFSPIPEServiceReference.IBFSClientPIPE", CallbackContract=typeof(IBFSClientPIPECallback))]
    public interface IBFSClientPIPE {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBFSClientPIPE/StartCapture", ReplyAction="http://tempuri.org/IBFSClientPIPE/StartCaptureResponse")]
        int StartCapture(AlmeRa.FINGERID fingerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBFSClientPIPE/StopCapture", ReplyAction="http://tempuri.org/IBFSClientPIPE/StopCaptureResponse")]
        int StopCapture();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBFSClientPIPE/SetException", ReplyAction="http://tempuri.org/IBFSClientPIPE/SetExceptionResponse")]
        void SetException(AlmeRa.FINGERID fingerID, AlmeRa.FingerException fingerException);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBFSClientPIPE/DeleteFinger", ReplyAction="http://tempuri.org/IBFSClientPIPE/DeleteFingerResponse")]
        void DeleteFinger(AlmeRa.FINGERID fingerID);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBFSClientPIPE/CancelOperation")]
        void CancelOperation();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBFSClientPIPE/Process")]
        void Process();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBFSClientPIPE/GetMandatoryFingers", ReplyAction="http://tempuri.org/IBFSClientPIPE/GetMandatoryFingersResponse")]
        AlmeRa.FINGERID[] GetMandatoryFingers();
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IBFSClientPIPECallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBFSClientPIPE/ImageCaptured")]
        void ImageCaptured(AlmeRa.FingerQuality quality, bool status, byte[] imageBuffer);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBFSClientPIPE/DuplicatedFingersDetected")]
        void DuplicatedFingersDetected(AlmeRa.FINGERID fingerDuplicated);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IBFSClientPIPE/UpdateStatus")]
        void UpdateStatus(AlmeRa.ProcessStatus status);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class JALVIBEXClientPIPEClient : System.ServiceModel.DuplexClientBase<BFSGUI.BFSPIPEServiceReference.IBFSClientPIPE>, BFSGUI.BFSPIPEServiceReference.IBFSClientPIPE {
        
        public JALVIBEXClientPIPEClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public JALVIBEXClientPIPEClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public int StartCapture(AlmeRa.FINGERID fingerID) {
            return base.Channel.StartCapture(fingerID);
        }
        
        public int StopCapture() {
            return base.Channel.StopCapture();
        }
        
        public void SetException(AlmeRa.FINGERID fingerID, AlmeRa.FingerException fingerException) {
            base.Channel.SetException(fingerID, fingerException);
        }
        
        public void DeleteFinger(AlmeRa.FINGERID fingerID) {
            base.Channel.DeleteFinger(fingerID);
        }
        
        public void CancelOperation() {
            base.Channel.CancelOperation();
        }
        
        public void Process() {
            base.Channel.Process();
        }
        
        public AlmeRa.FINGERID[] GetMandatoryFingers() {
            return base.Channel.GetMandatoryFingers();
        }
    }
}
