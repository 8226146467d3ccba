using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace AlmeRa
{
    public class GRSDKImpl : ISDK
    {
        public event EventHandler<BioEventArgs> OnBiometricEvent;

        public void StartCapture(string ReaderID) { throw new NotImplementedException(); }
        public void StopCapture(string ReaderID) { throw new NotImplementedException(); }
        public bool InitSDK() { throw new NotImplementedException(); }
        public FingerQuality Merge() { throw new NotImplementedException(); }
        public byte[] GetMergedISOTemplate() { throw new NotImplementedException(); }
        public void TerminateMergeProcess() { throw new NotImplementedException(); }
        public byte[] ExtractTemplate(BiometricImage image) { throw new NotImplementedException(); }
        public string Match(List<byte[]> probeTemplates, ConcurrentDictionary<string, List<byte[]>> database) { throw new NotImplementedException(); }
        public bool Verify(byte[] probeTemplate, byte[] queryTemplate) { throw new NotImplementedException(); }
    }
}
