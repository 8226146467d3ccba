using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlmeRa
{
    public enum BioEventType
    {
        READERPLUG,
        READERUNPLUG,
        IMAGECAPTURED,
        FINGERUP,
        FINGERDOWN
    };


    /// <summary>
    /// Members serialize by name, so renaming one changes the wire form.
    /// </summary>
    [DataContract]
    public enum ProcessStatus
    {
        [EnumMember, Description("Waiting finger up")]
        WAITING_FINGER_UP,
        [EnumMember, Description("Processing Image")]
        PROCESSING_IMAGE
    };

    [DataContract]
    public enum FingerException
    {
        /// <summary>
        /// NONE is value zero, so an unset FingerException means no exception.
        /// </summary>
        [EnumMember, Description("None")]
        NONE,
        [EnumMember, Description("Amputaded")]
        AMPUTADED,
        [EnumMember, Description("Scar")]
        SCAR,
        [EnumMember, Description("Not available")]
        UNAVAILABLE,
        [EnumMember, Description("Bad quality finger")]
        BAD_FINGER
    };

    /// <summary>
    /// UNKNOWN is value zero, so a default FINGERID reads as unknown. Right hand holds 1 to 5 and
    /// left hand 6 to 10, each from thumb to little finger.
    /// </summary>
    [DataContract]
    public enum FINGERID
    {
        /// <summary>
        /// Finger not present or unknown/unrecognized
        /// </summary>
        [EnumMember, Description("Unknown")]
        UNKNOWN,

        /// <summary>
        /// Right hand thumb finger
        /// </summary>
        [EnumMember, Description("Right Thumb Finger")]
        RIGHT_THUMB,
        /// <summary>
        /// Right hand index finger
        /// </summary>
        [EnumMember, Description("Right Index Finger")]
        RIGHT_INDEX,
        /// <summary>
        /// Right hand middle finger
        /// </summary>
        [EnumMember, Description("Right Middle Finger")]
        RIGHT_MIDDLE,
        /// <summary>
        /// Right hand ring finger
        /// </summary>
        [EnumMember, Description("Right Ring Finger")]
        RIGHT_RING,
        /// <summary>
        /// Right hand little finger
        /// </summary>
        [EnumMember, Description("Right Little Finger")]
        RIGHT_LITTLE,

        /// <summary>
        /// Left hand thumb finger
        /// </summary>
        [EnumMember, Description("Left Thumb Finger")]
        LEFT_THUMB,
        /// <summary>
        /// Left hand index finger
        /// </summary>
        [EnumMember, Description("Left Index Finger")]
        LEFT_INDEX,
        /// <summary>
        /// Left hand middle finger
        /// </summary>
        [EnumMember, Description("Left Middle Finger")]
        LEFT_MIDDLE,
        /// <summary>
        /// Left hand ring finger
        /// </summary>
        [EnumMember, Description("Left Ring Finger")]
        LEFT_RING,
        /// <summary>
        /// Left hand little finger
        /// </summary>
        [EnumMember, Description("Left Little Finger")]
        LEFT_LITTLE,
    }

    /// <summary>
    /// UNKNOWN is value zero; the rest run from best (VERY_GOOD, 1) to worst (POOR, 5), so a higher
    /// nonzero value means a worse image.
    /// </summary>
    [DataContract]
    public enum FingerQuality
    {
        /// <summary>
        /// Unknown quality
        /// </summary>
        [EnumMember, Description("Unknown")]
        UNKNOWN,
        /// <summary>
        /// Very good quality, maximum quality
        /// </summary>
        [EnumMember, Description("Very good quality")]
        VERY_GOOD,
        /// <summary>
        /// Good quality
        /// </summary>
        [EnumMember, Description("Good quality")]
        GOOD,
        /// <summary>
        /// Sufficient quality,
        /// minimal quality for enrollment
        /// </summary>
        [EnumMember, Description("Sufficient quality")]
        SUFFICIENT,
        /// <summary>
        /// Insufficient quality
        /// </summary>
        [EnumMember, Description("Insufficient quality")]
        INSUFFICIENT,
        /// <summary>
        /// Very low quality
        /// </summary>
        [EnumMember, Description("Very low quality")]
        POOR
    }

    /// <summary>
    /// Frontal is the only member and the zero value, so a default reads as frontal.
    /// </summary>
    [DataContract]
    public enum FacialImageType
    {
        [EnumMember]
        Frontal
    }

    /// <summary>
    /// SDKFactory returns one shared implementation, so every caller subscribes to the same
    /// OnBiometricEvent.
    /// </summary>
    public interface ISDK
    {
        event EventHandler<BioEventArgs> OnBiometricEvent;
        void StartCapture(string ReaderID);
        void StopCapture(string ReaderID);
        bool InitSDK();
        FingerQuality Merge();
        byte[] GetMergedISOTemplate();
        void TerminateMergeProcess();
        byte[] ExtractTemplate(BiometricImage image);
        /// <summary>
        /// Each probe and each database entry may hold several templates; the concurrent dictionary
        /// can be changed by other threads during the call.
        /// </summary>
        string Match(List<byte[]> probeTemplates, ConcurrentDictionary<string, List<byte[]>> database);
        bool Verify(byte[] probeTemplate, byte[] queryTemplate);
    }

}
