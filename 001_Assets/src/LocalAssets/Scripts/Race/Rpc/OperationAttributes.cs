/*
 * Attribute types for marking operation classes and their request and response properties.
 * OperationParameterAttribute holds an operation code plus encryption, reliability and
 * master-operation switches, at most once per target. The request and response attributes add
 * nothing to DataMemberAttribute, as the RequestParameter marks on SetPropertiesOperationEx show.
 */
using System;

namespace Master.Operations
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false)]
    public class OperationParameterAttribute : Attribute 
    {
        private short m_OperationCode;
        private bool m_isEncrypted;
        private bool m_reliable;

        public OperationParameterAttribute(): base(){}
        public short OperationCode { get { return this.m_OperationCode; } set { this.m_OperationCode = value; } }
        public bool IsEncrypted { get { return m_isEncrypted; } set { m_isEncrypted = value; } }
        public bool Reliable { get { return m_reliable; } set { m_reliable = value; } }
        public bool IsMasterOperation { get; set; }
    }

    [AttributeUsage (AttributeTargets.All)]
    public class ResponseParameterAttribute : MF1ServerOperations.DataMemberAttribute {}

    [AttributeUsage (AttributeTargets.All)]
    public class RequestParameterAttribute : MF1ServerOperations.DataMemberAttribute {}

    public class OperationCodeLookup
    {
    }
}
