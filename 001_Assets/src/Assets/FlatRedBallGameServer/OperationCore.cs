using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MF1ServerOperations;

namespace MF1ServerOperations
{
    public class OperationRequest
    {
        public OperationRequest()
        {

        }
    }

    public class OperationResponse
    {
        public OperationResponse()
        {

        }
    }

    /// <summary>
    /// Provides a basis for operations to be sent using the Lite game server-client protocol.
    /// 
    /// GameOperationEx should be overridden to create versions that fit the specific needs of your current game.
    /// </summary>
    public class GameOperationEx : GameOperationResult
    {
        /// <summary>
        /// Cache the PropertyInfo[] objects for quicker reflection.
        /// </summary>
        private bool m_reflect = false;

        /// <summary>
        /// The caches below are built only when reflect is true and stay null otherwise. This is
        /// why the reflective methods check m_reflect first.
        /// </summary>
        private PropertyInfo[] m_properties;

        private Dictionary<Master.Operations.RequestParameterAttribute, PropertyInfo> m_requestParameterAttributes;

        private Dictionary<Master.Operations.ResponseParameterAttribute, PropertyInfo> m_responseParameterAttributes;

        /// <summary>
        /// Holds every DataMemberAttribute found, keyed by attribute instance. A property with both
        /// a request and a response attribute, like CallGUID, gets two entries.
        /// </summary>
        private Dictionary<DataMemberAttribute, PropertyInfo> m_objectDataMemberAttributes;

        #region Constructors

        /// <summary>
        /// Reflect runs once per instance, here. GetType() is the derived type, so subclass
        /// properties are included.
        /// </summary>
        public GameOperationEx(IRpcProtocol protocol, Master.Operations.GameOperationCode operationCode, bool reflect, bool reliable, OperationRequest operationRequest)
        {
            OperationCode = operationCode;
            m_reflect = reflect;
            IsReliable = reliable;

            State = Master.Operations.OperationState.WaitingToBeServiced;

            if (reflect)
            {
                Reflect();
            }
        }

        public GameOperationEx(IRpcProtocol protocol, Master.Operations.GameOperationCode operationCode, bool reflect, bool reliable)
            : this(protocol, operationCode, reflect, reliable, null)
        {
        }

        /// <summary>
        /// Channel is set after the chained constructor runs. The other constructors leave it at 0.
        /// </summary>
        public GameOperationEx(IRpcProtocol protocol, Master.Operations.GameOperationCode operationCode, bool reflect, bool reliable, byte channel)
            : this(protocol, operationCode, reflect, reliable, null)
        {
            Channel = channel;
        }
        #endregion

        /// <summary>
        /// As an int, this never boxes to null, so ToParameters always writes it (0 when unset).
        /// IsOptional only matters when reading.
        /// </summary>
        [Master.Operations.RequestParameter(Code = 103, IsOptional = true)]
        [Master.Operations.ResponseParameter(Code = 103, IsOptional = true)]
        public int CallGUID { get; set; }

        public Master.Operations.OperationState State { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorString { get; set; }

        public Master.Operations.GameOperationCode OperationCode { get; set; }

        public bool IsReliable { get; private set; }
        
        public byte Channel { get; private set; }

        #region Serialization

        /// <summary>
        /// Reflect the package and cache type data for faster access in future.
        /// </summary>
        private void Reflect()
        {
            // GetProperties returns only public properties, so attributes on fields or non-public
            // properties are never seen.
            m_properties = GetType().GetProperties();
            this.m_objectDataMemberAttributes = new Dictionary<DataMemberAttribute, PropertyInfo>();
            this.m_requestParameterAttributes = new Dictionary<Master.Operations.RequestParameterAttribute, PropertyInfo>();
            this.m_responseParameterAttributes = new Dictionary<Master.Operations.ResponseParameterAttribute, PropertyInfo>();

            foreach (PropertyInfo property in m_properties)
            {
                DataMemberAttribute[] attribs = (DataMemberAttribute[])property.GetCustomAttributes(typeof(DataMemberAttribute), false);
                foreach (DataMemberAttribute a in attribs)
                {
                    m_objectDataMemberAttributes.Add(a, property);

                    // Each attribute lands in at most one typed map. Other DataMemberAttribute
                    // kinds are only in m_objectDataMemberAttributes.
                    if (a is Master.Operations.RequestParameterAttribute)
                    {
                        m_requestParameterAttributes.Add((Master.Operations.RequestParameterAttribute)a, property);
                    }
                    else if (a is Master.Operations.ResponseParameterAttribute)
                    {
                        m_responseParameterAttributes.Add((Master.Operations.ResponseParameterAttribute)a, property);
                    }
                }
            }
        }

        /// <summary>
        /// Converts package to a Dictionary<byte, object>.
        ///
        /// Override ToParameters() if you wish to implement manually for optimum performance.
        /// </summary>
        /// <returns>Dictionary of Byte x Object</returns>
        public virtual Dictionary<byte, object> ToParameters()
        {
            // Subclasses built with reflect false must override this method.
            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override ToHashtable in implementation.");

            var t = new Dictionary<byte, object>();

            // Only request-side attributes are written here. FromParameters reads only
            // response-side ones, so a round trip restores only properties that carry a response
            // attribute.
            foreach (Master.Operations.RequestParameterAttribute key in m_requestParameterAttributes.Keys)
            {
                PackValueToIDictionary(key, t);
            }

            return t;
        }

        /// <summary>
        /// Populates the package from a Dictionary<byte, object>.
        ///
        /// Override FromParameters() if you wish to implement manually for optimum performance.
        /// </summary>
        public virtual void FromParameters(Dictionary<byte, object> t)
        {
            // The null check comes first, so null input is reported as null even on a
            // non-reflectable instance.
            if (t == null)
                throw new Exception("Attempted to use reflection with a null Hashtable! That wont work sorry.");

            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override FromHashtable in implementation.");


            // Only response-side attributes are read. Properties with only a request attribute
            // keep their current values.
            foreach (Master.Operations.ResponseParameterAttribute key in m_responseParameterAttributes.Keys)
            {
                SetPropertyFromIDictionary(key, t);
            }
        }

        /// <summary>
        /// Converts package to a Hashtable.
        ///
        /// Override ToHashtable() if you wish to implement manually for optimum performance.
        /// </summary>
        /// <returns>Hashtable</returns>
        public virtual Hashtable ToHashtable()
        {
            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override ToHashtable in implementation.");

            // Writes the same keys as ToParameters, into a Hashtable.
            var t = new Hashtable();

            foreach (Master.Operations.RequestParameterAttribute key in m_requestParameterAttributes.Keys)
            {
                PackValueToIDictionary(key, t);
            }

            return t;
        }

        /// <summary>
        /// Populates the package from a Hashtable.
        ///
        /// Override FromHashtable() if you wish to implement manually for optimum performance.
        /// </summary>
        public virtual void FromHashtable(Hashtable t)
        {
            if (t == null)
                throw new Exception("Attempted to use reflection with a null Hashtable! That wont work sorry.");

            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override FromHashtable in implementation.");


            foreach (Master.Operations.ResponseParameterAttribute key in m_responseParameterAttributes.Keys)
            {
                SetPropertyFromIDictionary(key, t);
            }
        }


        /// <summary>
        /// Fills a IDictionary with the contents of our cached objects.
        /// </summary>
        private void PackValueToIDictionary(DataMemberAttribute parameterKey, IDictionary t)
        {
            // parameterKey must be an attribute instance collected by Reflect, or the lookup
            // throws.
            var pi = m_objectDataMemberAttributes[parameterKey];

            object v = pi.GetValue(this, null);

            // Value-type properties never yield null, so they are always added.
            if (v != null)
            {
                // Add throws if two attributes in the same pass share a Code.
                t.Add(parameterKey.Code, pi.GetValue(this, null));
            }
            else if (!parameterKey.IsOptional)
            {
                throw new Exception(string.Format("The property {0} was NULL when we tried to generate a OperationRequest, even though it was not flagged as IsOptional! Op/Event: {1}", pi.Name, this.OperationCode));
            }
            
        }

        /// <summary>
        /// Get a member from our hashtable and assign it to a given property for this package type.
        /// Is an optimization of reflection so EVERYTHING does not have to be typed.
        /// 
        /// If the field is null based on the key param it will throw an Exception. The math of this function call
        /// is treated as an Assert equiv in that you will catch a bug during development rather than a user meets a major error.
        /// </summary>
        private void SetPropertyFromIDictionary(DataMemberAttribute attributeKey, IDictionary t)
        {
            var pi = m_objectDataMemberAttributes[attributeKey];

            // With either a Hashtable or a Dictionary<byte, object> behind IDictionary, a missing
            // key reads as null. So absent and null values are handled the same way.
            if (t[attributeKey.Code] != null)
            {
                // No conversion is done. The stored object must already be assignable to the
                // property type, or SetValue throws.
                pi.SetValue(this, t[attributeKey.Code], null);
            }
            else if (!attributeKey.IsOptional)
            {
                throw new Exception(string.Format("The property {0} was NULL when we tried to populate a GameOperationEx, even though it was not flagged as IsOptional! Op/Event: {1}", pi.Name, this.OperationCode));
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides a basis for operations to be sent using the Lite game server-client protocol.
    /// 
    /// GameOperationEx should be overridden to create versions that fit the specific needs of your current game.
    /// </summary>
    public class GamePackageEx : LiteEventBase
    {
        /// <summary>
        /// Cache the PropertyInfo[] objects for quicker reflection.
        /// </summary>
        private bool m_reflect = false;

        private PropertyInfo[] m_properties;

        private Dictionary<Master.Operations.RequestParameterAttribute, PropertyInfo> m_requestParameterAttributes;

        private Dictionary<Master.Operations.ResponseParameterAttribute, PropertyInfo> m_responseParameterAttributes;

        private Dictionary<EventParameterAttribute, PropertyInfo> m_eventParameterAttributes;

        private Dictionary<DataMemberAttribute, PropertyInfo> m_objectDataMemberAttributes;

        #region Constructors

        // isEvent is a stupid hack. we could have dynamically checked for the attribute type,
        // but we're being optimized for this already and we cant have the sanity
        // check slow up packaging/unpackaging
        public GamePackageEx(Master.Operations.GameEventCode operationCode, bool reflect, bool isEvent) : base(0)
        {
            // Op or event?
            OperationCode = operationCode;
            // IsEvent chooses which attributes the reflective methods use: event attributes when
            // true, request/response attributes otherwise. OperationCode is set before Code, which
            // is derived from it by a byte cast.
            IsEvent = isEvent;
            
            // store this as code
            Code = (byte)OperationCode;

            // base(0) leaves ActorNr at 0; LiteEventBase does not store its argument.
            m_reflect = reflect;
            State = Master.Operations.OperationState.WaitingToBeServiced;

            if (reflect)
            {
                Reflect();
            }
        }

        /// <summary>
        /// IsReliable and Channel are applied after the chained constructor. Otherwise they stay
        /// false and 0.
        /// </summary>
        public GamePackageEx(Master.Operations.GameEventCode operationCode, bool reflect, bool isEvent, bool reliable) : this(operationCode, reflect, isEvent)
        {
            IsReliable = reliable;
        }

        public GamePackageEx(Master.Operations.GameEventCode operationCode, bool reflect, bool isEvent, bool reliable, byte channel) : this(operationCode, reflect, isEvent, reliable)
        {
            Channel = channel;
        }
        #endregion

        /// <summary>
        /// As an int, this is always written on requests. With IsEvent true it is neither written
        /// nor read, because it carries no event attribute.
        /// </summary>
        [Master.Operations.ResponseParameter(Code = 103, IsOptional = true)]
        [Master.Operations.RequestParameter(Code = 103, IsOptional = true)]
        public int CallGUID { get; set; }

        public Master.Operations.OperationState State { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorString { get; set; }

        public Master.Operations.GameEventCode OperationCode { get; set; }

        public bool IsEvent { get; private set; }
        public bool IsReliable { get; private set; }

        public byte Channel { get; private set; }

        #region Serialization

        /// <summary>
        /// Reflect the package and cache type data for faster access in future.
        /// </summary>
        private void Reflect()
        {
            // Only public properties are scanned. This includes the inherited ActorNr (event code
            // 9), so every reflective event package writes and reads it.
            m_properties = GetType().GetProperties();
            this.m_objectDataMemberAttributes = new Dictionary<DataMemberAttribute, PropertyInfo>();

            this.m_requestParameterAttributes = new Dictionary<Master.Operations.RequestParameterAttribute, PropertyInfo>();
            this.m_responseParameterAttributes = new Dictionary<Master.Operations.ResponseParameterAttribute, PropertyInfo>();
            this.m_eventParameterAttributes = new Dictionary<EventParameterAttribute, PropertyInfo>();

            foreach (PropertyInfo property in m_properties)
            {
                DataMemberAttribute[] attribs = (DataMemberAttribute[])property.GetCustomAttributes(typeof(DataMemberAttribute), false);
                foreach (DataMemberAttribute a in attribs)
                {
                    m_objectDataMemberAttributes.Add(a, property);

                    // Checked in the order request, response, event. An attribute goes into the
                    // first matching map only.
                    if (a is Master.Operations.RequestParameterAttribute)
                    {
                        m_requestParameterAttributes.Add((Master.Operations.RequestParameterAttribute)a, property);
                    }
                    else if (a is Master.Operations.ResponseParameterAttribute)
                    {
                        m_responseParameterAttributes.Add((Master.Operations.ResponseParameterAttribute)a, property);
                    }
                    else if (a is EventParameterAttribute)
                    {
                        m_eventParameterAttributes.Add((EventParameterAttribute)a, property);
                    }
                }
            }
        }

        /// <summary>
        /// Converts package to a Dictionary<byte, object>.
        ///
        /// Override ToParameters() if you wish to implement manually for optimum performance.
        /// </summary>
        /// <returns>Dictionary of Byte x Object</returns>
        public virtual Dictionary<byte, object> ToParameters()
        {
            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override ToHashtable in implementation.");

            var t = new Dictionary<byte, object>();

            // For events, ActorNr is an int and so is always written under code 9.
            if (!IsEvent)
            {
                foreach (Master.Operations.RequestParameterAttribute key in m_requestParameterAttributes.Keys)
                {
                    PackValueToIDictionary(key, t);
                }
            }
            else
            {
                foreach (EventParameterAttribute key in m_eventParameterAttributes.Keys)
                {
                    PackValueToIDictionary(key, t);
                }
            }

            return t;
        }

        /// <summary>
        /// Populates the package from a Dictionary<byte, object>.
        ///
        /// Override FromParameters() if you wish to implement manually for optimum performance.
        /// </summary>
        public virtual void FromParameters(Dictionary<byte, object> t)
        {
            if (t == null)
                throw new Exception("Attempted to use reflection with a null Hashtable! That wont work sorry.");

            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override FromHashtable in implementation.");


            // Reading follows the same split as ToParameters. Events read event attributes;
            // operations read response attributes, not request attributes.
            if (!IsEvent)
            {
                foreach (Master.Operations.ResponseParameterAttribute key in m_responseParameterAttributes.Keys)
                {
                    SetPropertyFromIDictionary(key, t);
                }
            }
            else
            {
                foreach (EventParameterAttribute key in m_eventParameterAttributes.Keys)
                {
                    SetPropertyFromIDictionary(key, t);
                }
            }
        }

        /// <summary>
        /// Converts package to a Hashtable.
        ///
        /// Override ToHashtable() if you wish to implement manually for optimum performance.
        /// </summary>
        /// <returns>Hashtable</returns>
        public virtual Hashtable ToHashtable()
        {
            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override ToHashtable in implementation.");

            var t = new Hashtable();

            // Same key selection as ToParameters, into a Hashtable.
            if (!IsEvent)
            {
                foreach (Master.Operations.RequestParameterAttribute key in m_requestParameterAttributes.Keys)
                {
                    PackValueToIDictionary(key, t);
                }
            }
            else
            {
                foreach (EventParameterAttribute key in m_eventParameterAttributes.Keys)
                {
                    PackValueToIDictionary(key, t);
                }
            }

            return t;
        }

        /// <summary>
        /// Populates the package from a Hashtable.
        ///
        /// Override FromHashtable() if you wish to implement manually for optimum performance.
        /// </summary>
        public virtual void FromHashtable(Hashtable t)
        {
            if (t == null)
                throw new Exception("Attempted to use reflection with a null Hashtable! That wont work sorry.");

            if (!m_reflect)
                throw new Exception("Attempted to use reflection on a non-reflectable operation. Override FromHashtable in implementation.");


            if (!IsEvent)
            {
                foreach (Master.Operations.ResponseParameterAttribute key in m_responseParameterAttributes.Keys)
                {
                    SetPropertyFromIDictionary(key, t);
                }
            }
            else
            {
                foreach (EventParameterAttribute key in m_eventParameterAttributes.Keys)
                {
                    SetPropertyFromIDictionary(key, t);
                }
            }
        }

        /// <summary>
        /// Fills a IDictionary with the contents of our cached objects.
        /// </summary>
        private void PackValueToIDictionary(DataMemberAttribute parameterKey, IDictionary t)
        {
            var pi = m_objectDataMemberAttributes[parameterKey];

            object v = pi.GetValue(this, null);

            // Value types never give null, so they are always packed.
            if (v != null)
            {
                // Throws if two attributes in the chosen set share a Code.
                t.Add(parameterKey.Code, pi.GetValue(this, null));
            }
            else if (!parameterKey.IsOptional)
            {
                throw new Exception(string.Format("The property {0} was NULL when we tried to generate a OperationRequest, even though it was not flagged as IsOptional! Op/Event: {1}", pi.Name, this.OperationCode));
            }
        }

        /// <summary>
        /// Get a member from our hashtable and assign it to a given property for this package type.
        /// Is an optimization of reflection so EVERYTHING does not have to be typed.
        /// 
        /// If the field is null based on the key param it will throw an Exception. The math of this function call
        /// is treated as an Assert equiv in that you will catch a bug during development rather than a user meets a major error.
        /// </summary>
        private void SetPropertyFromIDictionary(DataMemberAttribute attributeKey, IDictionary t)
        {
            var pi = m_objectDataMemberAttributes[attributeKey];

            // A missing key and a null value are both treated as absent.
            if (t[attributeKey.Code] != null)
            {
                // The value must already have the property's exact assignable type; nothing is
                // converted.
                pi.SetValue(this, t[attributeKey.Code], null);
            }
            else if (!attributeKey.IsOptional)
            {
                throw new Exception(string.Format("The property {0} was NULL when we tried to populate a GameOperationEx, even though it was not flagged as IsOptional! Op/Event: {1}", pi.Name, this.OperationCode));
            }
        }

        #endregion
    }

    public class LiteEventBase
    {
        /// <summary>
        /// ActorNum is not stored. ActorNr stays 0 until assigned.
        /// </summary>
        public LiteEventBase(int ActorNum)
        {
        }

        /// <summary>
        /// Code 9, optional. Reflective GamePackageEx events pick this up through inheritance.
        /// </summary>
        [EventParameterAttribute(Code = 9, IsOptional = true)]
        public int ActorNr { get; set; }

        /// <summary>
        /// Set by GamePackageEx to the byte value of its OperationCode.
        /// </summary>
        public byte Code { get; set; }
    }

}
