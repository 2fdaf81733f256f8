/*
 * Holds the content and settings for one share action, serialized by Unity: an ID, per-channel
 * header and body texts for Facebook, Twitter, email and iMessage, the supported share methods,
 * whether an image is needed, a share type and a list of rewards. Every serialized field has a
 * matching public property, so values set in serialized data can also be overridden at runtime.
 * The image path and its local flag are not serialized and exist only for the current run.
 */
using System;
using UnityEngine;

namespace Elvevik.Social
{
    [Serializable]
    public class ShareData
    {
        [SerializeField] private string m_id;
        /// <summary>
        /// Exposed through SupportedShareTypes; it uses the same SocialMethod type that each
        /// ShareReward uses as its mask.
        /// </summary>
        [SerializeField] private SocialMethod m_supportedShareTypes;
        [SerializeField] private string m_facebookHeader;
        [SerializeField] private string m_facebookBody;
        [SerializeField] private string m_twitterBody;
        [SerializeField] private string m_emailHeader;
        [SerializeField] private string m_emailBody;
        [SerializeField] private string m_iMessageBody;
        /// <summary>
        /// Defaults to false, so a share asks for no image unless serialized data or NeedsImage
        /// turns it on.
        /// </summary>
        [SerializeField] private bool m_needsImage = false;
        [SerializeField] private SocialType m_shareType;
        /// <summary>
        /// Rewards has no setter, so this array reference only ever comes from serialization.
        /// </summary>
        [SerializeField] private ShareReward[] m_rewards;

        /// <summary>
        /// These two fields are private and lack SerializeField, so Unity does not save them; they
        /// keep runtime state set through ImagePath and IsImageLocal.
        /// </summary>
        private string m_imagePath;
        private bool m_isImageLocal;

        [Serializable]
        public class ShareReward
        {
            [SerializeField] public string RewardItemID = null;
            [SerializeField] public SocialMethod ShareTypeMask = SocialMethod.All;
        }

        public string EmailBody
        {
            get
            {
                return m_emailBody;
            }
            set
            {
                m_emailBody = value;
            }
        }

        public string EmailHeader
        {
            get
            {
                return m_emailHeader;
            }
            set
            {
                m_emailHeader = value;
            }
        }

        public string FacebookBody
        {
            get
            {
                return m_facebookBody;
            }
            set
            {
                m_facebookBody = value;
            }
        }

        public string FacebookHeader
        {
            get
            {
                return m_facebookHeader;
            }
            set
            {
                m_facebookHeader = value;
            }
        }

        public string ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        public string IMessageBody
        {
            get
            {
                return m_iMessageBody;
            }
            set
            {
                m_iMessageBody = value;
            }
        }

        public SocialMethod SupportedShareTypes
        {
            get
            {
                return m_supportedShareTypes;
            }
            set
            {
                m_supportedShareTypes = value;
            }
        }

        public string TwitterBody
        {
            get
            {
                return m_twitterBody;
            }
            set
            {
                m_twitterBody = value;
            }
        }

        public bool NeedsImage
        {
            get
            {
                return m_needsImage;
            }
            set
            {
                m_needsImage = value;
            }
        }

        public SocialType ShareType
        {
            get
            {
                return m_shareType;
            }
            set
            {
                m_shareType = value;
            }
        }

        /// <summary>
        /// Derived from ShareType on each read rather than stored, so setting ShareType to
        /// SocialType.Invite is the only way to make this true.
        /// </summary>
        public bool IsInvite
        {
            get
            {
                return (m_shareType == SocialType.Invite);
            }
        }

        /// <summary>
        /// Returns the serialized array itself, not a copy, so callers that change its elements
        /// change this ShareData.
        /// </summary>
        public ShareReward[] Rewards
        {
            get
            {
                return m_rewards;
            }
        }

        public string ImagePath
        {
            get
            {
                return m_imagePath;
            }
            set
            {
                m_imagePath = value;
            }
        }

        public bool IsImageLocal
        {
            get
            {
                return m_isImageLocal;
            }
            set
            {
                m_isImageLocal = value;
            }
        }
    }
}
