/*
 * Defines a family of license exceptions: ZenrilinLicenseException is the shared base, and four
 * subclasses separate an invalid license, an expired license, and the cases named MaxRecords and
 * MaxClients. Each class only forwards its constructors to its base and adds no fields or
 * behaviour. A handler that catches ZenrilinLicenseException therefore also receives all four
 * subclasses.
 */
using System;
using System.Runtime.Serialization;

namespace Valronor.Zenrilin
{
    /// <summary>
    /// An exception that is thrown when the 'Zenrilin' license is invalid or has expired.
    /// </summary>
    [Serializable]
    public class ZenrilinLicenseException : Exception
    {
        /// <summary>
        /// With no message given, Exception supplies its own default message text.
        /// </summary>
        public ZenrilinLicenseException()
            : base() { }
        public ZenrilinLicenseException(String message)
            : base(message) { }
        /// <summary>
        /// The inner exception is kept as InnerException, so the underlying cause stays reachable.
        /// </summary>
        public ZenrilinLicenseException(String message, Exception inner)
            : base(message, inner) { }
        /// <summary>
        /// Deserialization constructor, which restores the message and inner exception from info.
        /// It is protected, so only subclasses and the serializer, through reflection, reach it.
        /// </summary>
        protected ZenrilinLicenseException(SerializationInfo info, StreamingContext context)
            :base(info, context) { }
    }

    /// <summary>
    /// An exception that is thrown when the 'Zenrilin' license is invalid.
    /// </summary>
    [Serializable]
    public class InvalidZenrilinLicenseException : ZenrilinLicenseException
    {
        /// <summary>
        /// Every constructor passes its arguments unchanged to the matching
        /// ZenrilinLicenseException constructor.
        /// </summary>
        public InvalidZenrilinLicenseException()
            : base() { }
        public InvalidZenrilinLicenseException(String message)
            : base(message) { }
        public InvalidZenrilinLicenseException(String message, Exception inner)
            : base(message, inner) { }
        protected InvalidZenrilinLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// An exception that is thrown when the 'Zenrilin' license has expired.
    /// </summary>
    [Serializable]
    public class ZenrilinLicenseExpiredException : ZenrilinLicenseException
    {
        public ZenrilinLicenseExpiredException()
            : base() { }
        public ZenrilinLicenseExpiredException(String message)
            : base(message) { }
        public ZenrilinLicenseExpiredException(String message, Exception inner)
            : base(message, inner) { }
        protected ZenrilinLicenseExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Holds no field for the limit or the count reached, so any such figures must travel in the
    /// message text.
    /// </summary>
    public class ZenrilinLicenseMaxRecords : ZenrilinLicenseException
    {
        public ZenrilinLicenseMaxRecords() : base() { }
        public ZenrilinLicenseMaxRecords(string message) : base(message) { }
        public ZenrilinLicenseMaxRecords(string message, System.Exception inner) : base(message, inner) { }
        protected ZenrilinLicenseMaxRecords(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Like MaxRecords, it forwards all four constructors unchanged and carries no limit value of
    /// its own.
    /// </summary>
    public class ZenrilinLicenseMaxClients : ZenrilinLicenseException
    {
        public ZenrilinLicenseMaxClients() : base() { }
        public ZenrilinLicenseMaxClients(string message) : base(message) { }
        public ZenrilinLicenseMaxClients(string message, System.Exception inner) : base(message, inner) { }
        protected ZenrilinLicenseMaxClients(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
