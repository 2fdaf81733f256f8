using System;
using Lordatec.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using System.Text;

// DO NOT MODIFY.

        [JsonSerializable]
        public class PlayerReporting_OpenIssueTapped : BaseEvent
		{
		}
        [JsonSerializable]
        public class PlayerReporting_OpenIssue : BaseEvent
		{
			public string Subject;
		}
        [JsonSerializable]
        public class PlayerReporting_RateUs : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_GotAnIdeaTapped : BaseEvent
		{
			public string TotalStarsEarned;
			public string MailAvailable;
		}
        [JsonSerializable]
        public class Game_ReportAProblemTapped : BaseEvent
		{
			public string Device;
			public string OSVersion;
			public string TotalStarsEarned;
			public string MailAvailable;
		}
        [JsonSerializable]
        public class Game_FacebookLogoutClicked : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_FBCommentsOpened : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_FacebookLoginStarted : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_FacebookLoginFinished : BaseEvent
		{
			public string IsAutoLogin;
			public string LoginSuccessful;
			public string IsRegistered;
			public string FailReason;
			public string ErrorCode;
		}
        [JsonSerializable]
        public class Game_FacebookLoginComplete : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_UserSynced : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_UserCancelled : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_CreditsOpened : BaseEvent
		{
		}
        [JsonSerializable]
        public class Game_CreditsDismissed : BaseEvent
		{
			public string Duration;
		}
        [JsonSerializable]
        public class TutorialStage_TutorialStart : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_FirstTimeinGarage : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_UserSelectedTeam : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_ChallengeBarOpen : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_TutorialCarSelected : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_TutorialTrackSelected : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_TutorialTrackLoaded : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_TutorialComplete : BaseEvent
		{
		}
        [JsonSerializable]
        public class TutorialStage_TutorialSkipped : BaseEvent
		{
		}
        [JsonSerializable]
        public class CareerResult_FirstTourFirstEventEnded : BaseEvent
		{
		}
        [JsonSerializable]
        public class CareerResult_OneShopUpgrade : BaseEvent
		{
		}
        [JsonSerializable]
        public class CareerResult_TwoMonetisationItemsOwned : BaseEvent
		{
		}

// Left out of the build: a stale repeat of Generated.GeneratedSerializer (GeneratedSerializer.cs is the live one).
#if BACKUP_SERIALIZER
namespace Generated
{
	using Object = System.Object;

    public partial class GeneratedSerializer : BaseJsonSerializer
    {
		public GeneratedSerializer()
		{
			RegisterType<PlayerReporting_OpenIssueTapped>(
			new Action<Object, StringBuilder>(Serialize_PlayerReporting_OpenIssueTapped),
			new Func<JsonTextReader, Object>(Deserialize_PlayerReporting_OpenIssueTapped));
			RegisterType<PlayerReporting_OpenIssue>(
			new Action<Object, StringBuilder>(Serialize_PlayerReporting_OpenIssue),
			new Func<JsonTextReader, Object>(Deserialize_PlayerReporting_OpenIssue));
			RegisterType<PlayerReporting_RateUs>(
			new Action<Object, StringBuilder>(Serialize_PlayerReporting_RateUs),
			new Func<JsonTextReader, Object>(Deserialize_PlayerReporting_RateUs));
			RegisterType<Game_GotAnIdeaTapped>(
			new Action<Object, StringBuilder>(Serialize_Game_GotAnIdeaTapped),
			new Func<JsonTextReader, Object>(Deserialize_Game_GotAnIdeaTapped));
			RegisterType<Game_ReportAProblemTapped>(
			new Action<Object, StringBuilder>(Serialize_Game_ReportAProblemTapped),
			new Func<JsonTextReader, Object>(Deserialize_Game_ReportAProblemTapped));
			RegisterType<Game_FacebookLogoutClicked>(
			new Action<Object, StringBuilder>(Serialize_Game_FacebookLogoutClicked),
			new Func<JsonTextReader, Object>(Deserialize_Game_FacebookLogoutClicked));
			RegisterType<Game_FBCommentsOpened>(
			new Action<Object, StringBuilder>(Serialize_Game_FBCommentsOpened),
			new Func<JsonTextReader, Object>(Deserialize_Game_FBCommentsOpened));
			RegisterType<Game_FacebookLoginStarted>(
			new Action<Object, StringBuilder>(Serialize_Game_FacebookLoginStarted),
			new Func<JsonTextReader, Object>(Deserialize_Game_FacebookLoginStarted));
			RegisterType<Game_FacebookLoginFinished>(
			new Action<Object, StringBuilder>(Serialize_Game_FacebookLoginFinished),
			new Func<JsonTextReader, Object>(Deserialize_Game_FacebookLoginFinished));
			RegisterType<Game_FacebookLoginComplete>(
			new Action<Object, StringBuilder>(Serialize_Game_FacebookLoginComplete),
			new Func<JsonTextReader, Object>(Deserialize_Game_FacebookLoginComplete));
			RegisterType<Game_UserSynced>(
			new Action<Object, StringBuilder>(Serialize_Game_UserSynced),
			new Func<JsonTextReader, Object>(Deserialize_Game_UserSynced));
			RegisterType<Game_UserCancelled>(
			new Action<Object, StringBuilder>(Serialize_Game_UserCancelled),
			new Func<JsonTextReader, Object>(Deserialize_Game_UserCancelled));
			RegisterType<Game_CreditsOpened>(
			new Action<Object, StringBuilder>(Serialize_Game_CreditsOpened),
			new Func<JsonTextReader, Object>(Deserialize_Game_CreditsOpened));
			RegisterType<Game_CreditsDismissed>(
			new Action<Object, StringBuilder>(Serialize_Game_CreditsDismissed),
			new Func<JsonTextReader, Object>(Deserialize_Game_CreditsDismissed));
			RegisterType<TutorialStage_TutorialStart>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialStart),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialStart));
			RegisterType<TutorialStage_FirstTimeinGarage>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_FirstTimeinGarage),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_FirstTimeinGarage));
			RegisterType<TutorialStage_UserSelectedTeam>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_UserSelectedTeam),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_UserSelectedTeam));
			RegisterType<TutorialStage_ChallengeBarOpen>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_ChallengeBarOpen),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_ChallengeBarOpen));
			RegisterType<TutorialStage_TutorialCarSelected>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialCarSelected),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialCarSelected));
			RegisterType<TutorialStage_TutorialTrackSelected>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialTrackSelected),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialTrackSelected));
			RegisterType<TutorialStage_TutorialTrackLoaded>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialTrackLoaded),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialTrackLoaded));
			RegisterType<TutorialStage_TutorialComplete>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialComplete),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialComplete));
			RegisterType<TutorialStage_TutorialSkipped>(
			new Action<Object, StringBuilder>(Serialize_TutorialStage_TutorialSkipped),
			new Func<JsonTextReader, Object>(Deserialize_TutorialStage_TutorialSkipped));
			RegisterType<CareerResult_FirstTourFirstEventEnded>(
			new Action<Object, StringBuilder>(Serialize_CareerResult_FirstTourFirstEventEnded),
			new Func<JsonTextReader, Object>(Deserialize_CareerResult_FirstTourFirstEventEnded));
			RegisterType<CareerResult_OneShopUpgrade>(
			new Action<Object, StringBuilder>(Serialize_CareerResult_OneShopUpgrade),
			new Func<JsonTextReader, Object>(Deserialize_CareerResult_OneShopUpgrade));
			RegisterType<CareerResult_TwoMonetisationItemsOwned>(
			new Action<Object, StringBuilder>(Serialize_CareerResult_TwoMonetisationItemsOwned),
			new Func<JsonTextReader, Object>(Deserialize_CareerResult_TwoMonetisationItemsOwned));
		}

        public void Serialize_PlayerReporting_OpenIssueTapped(System.Object o, StringBuilder sb)
        {
            PlayerReporting_OpenIssueTapped obj = (PlayerReporting_OpenIssueTapped)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_PlayerReporting_OpenIssueTapped(JsonTextReader jr)
		{
			var res = new PlayerReporting_OpenIssueTapped();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_PlayerReporting_OpenIssue(System.Object o, StringBuilder sb)
        {
            PlayerReporting_OpenIssue obj = (PlayerReporting_OpenIssue)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
            sb.Append(",\"Subject\":");
            if (obj.Subject != null)
                sb.AppendFormat("\"{0}\"", obj.Subject);
            else
                sb.Append("null");
		}

		public object Deserialize_PlayerReporting_OpenIssue(JsonTextReader jr)
		{
			var res = new PlayerReporting_OpenIssue();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
						case "Subject":
							jr.Read();
							res.Subject = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_PlayerReporting_RateUs(System.Object o, StringBuilder sb)
        {
            PlayerReporting_RateUs obj = (PlayerReporting_RateUs)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_PlayerReporting_RateUs(JsonTextReader jr)
		{
			var res = new PlayerReporting_RateUs();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_GotAnIdeaTapped(System.Object o, StringBuilder sb)
        {
            Game_GotAnIdeaTapped obj = (Game_GotAnIdeaTapped)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
            sb.Append(",\"TotalStarsEarned\":");
            if (obj.TotalStarsEarned != null)
                sb.AppendFormat("\"{0}\"", obj.TotalStarsEarned);
            else
                sb.Append("null");
            sb.Append(",\"MailAvailable\":");
            if (obj.MailAvailable != null)
                sb.AppendFormat("\"{0}\"", obj.MailAvailable);
            else
                sb.Append("null");
		}

		public object Deserialize_Game_GotAnIdeaTapped(JsonTextReader jr)
		{
			var res = new Game_GotAnIdeaTapped();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
						case "TotalStarsEarned":
							jr.Read();
							res.TotalStarsEarned = (string)jr.Value;
							break;
						case "MailAvailable":
							jr.Read();
							res.MailAvailable = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_ReportAProblemTapped(System.Object o, StringBuilder sb)
        {
            Game_ReportAProblemTapped obj = (Game_ReportAProblemTapped)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
            sb.Append(",\"Device\":");
            if (obj.Device != null)
                sb.AppendFormat("\"{0}\"", obj.Device);
            else
                sb.Append("null");
            sb.Append(",\"OSVersion\":");
            if (obj.OSVersion != null)
                sb.AppendFormat("\"{0}\"", obj.OSVersion);
            else
                sb.Append("null");
            sb.Append(",\"TotalStarsEarned\":");
            if (obj.TotalStarsEarned != null)
                sb.AppendFormat("\"{0}\"", obj.TotalStarsEarned);
            else
                sb.Append("null");
            sb.Append(",\"MailAvailable\":");
            if (obj.MailAvailable != null)
                sb.AppendFormat("\"{0}\"", obj.MailAvailable);
            else
                sb.Append("null");
		}

		public object Deserialize_Game_ReportAProblemTapped(JsonTextReader jr)
		{
			var res = new Game_ReportAProblemTapped();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
						case "Device":
							jr.Read();
							res.Device = (string)jr.Value;
							break;
						case "OSVersion":
							jr.Read();
							res.OSVersion = (string)jr.Value;
							break;
						case "TotalStarsEarned":
							jr.Read();
							res.TotalStarsEarned = (string)jr.Value;
							break;
						case "MailAvailable":
							jr.Read();
							res.MailAvailable = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_FacebookLogoutClicked(System.Object o, StringBuilder sb)
        {
            Game_FacebookLogoutClicked obj = (Game_FacebookLogoutClicked)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_FacebookLogoutClicked(JsonTextReader jr)
		{
			var res = new Game_FacebookLogoutClicked();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_FBCommentsOpened(System.Object o, StringBuilder sb)
        {
            Game_FBCommentsOpened obj = (Game_FBCommentsOpened)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_FBCommentsOpened(JsonTextReader jr)
		{
			var res = new Game_FBCommentsOpened();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_FacebookLoginStarted(System.Object o, StringBuilder sb)
        {
            Game_FacebookLoginStarted obj = (Game_FacebookLoginStarted)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_FacebookLoginStarted(JsonTextReader jr)
		{
			var res = new Game_FacebookLoginStarted();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_FacebookLoginFinished(System.Object o, StringBuilder sb)
        {
            Game_FacebookLoginFinished obj = (Game_FacebookLoginFinished)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
            sb.Append(",\"IsAutoLogin\":");
            if (obj.IsAutoLogin != null)
                sb.AppendFormat("\"{0}\"", obj.IsAutoLogin);
            else
                sb.Append("null");
            sb.Append(",\"LoginSuccessful\":");
            if (obj.LoginSuccessful != null)
                sb.AppendFormat("\"{0}\"", obj.LoginSuccessful);
            else
                sb.Append("null");
            sb.Append(",\"IsRegistered\":");
            if (obj.IsRegistered != null)
                sb.AppendFormat("\"{0}\"", obj.IsRegistered);
            else
                sb.Append("null");
            sb.Append(",\"FailReason\":");
            if (obj.FailReason != null)
                sb.AppendFormat("\"{0}\"", obj.FailReason);
            else
                sb.Append("null");
            sb.Append(",\"ErrorCode\":");
            if (obj.ErrorCode != null)
                sb.AppendFormat("\"{0}\"", obj.ErrorCode);
            else
                sb.Append("null");
		}

		public object Deserialize_Game_FacebookLoginFinished(JsonTextReader jr)
		{
			var res = new Game_FacebookLoginFinished();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
						case "IsAutoLogin":
							jr.Read();
							res.IsAutoLogin = (string)jr.Value;
							break;
						case "LoginSuccessful":
							jr.Read();
							res.LoginSuccessful = (string)jr.Value;
							break;
						case "IsRegistered":
							jr.Read();
							res.IsRegistered = (string)jr.Value;
							break;
						case "FailReason":
							jr.Read();
							res.FailReason = (string)jr.Value;
							break;
						case "ErrorCode":
							jr.Read();
							res.ErrorCode = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_FacebookLoginComplete(System.Object o, StringBuilder sb)
        {
            Game_FacebookLoginComplete obj = (Game_FacebookLoginComplete)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_FacebookLoginComplete(JsonTextReader jr)
		{
			var res = new Game_FacebookLoginComplete();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_UserSynced(System.Object o, StringBuilder sb)
        {
            Game_UserSynced obj = (Game_UserSynced)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_UserSynced(JsonTextReader jr)
		{
			var res = new Game_UserSynced();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_UserCancelled(System.Object o, StringBuilder sb)
        {
            Game_UserCancelled obj = (Game_UserCancelled)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_UserCancelled(JsonTextReader jr)
		{
			var res = new Game_UserCancelled();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_CreditsOpened(System.Object o, StringBuilder sb)
        {
            Game_CreditsOpened obj = (Game_CreditsOpened)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_Game_CreditsOpened(JsonTextReader jr)
		{
			var res = new Game_CreditsOpened();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_Game_CreditsDismissed(System.Object o, StringBuilder sb)
        {
            Game_CreditsDismissed obj = (Game_CreditsDismissed)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
            sb.Append(",\"Duration\":");
            if (obj.Duration != null)
                sb.AppendFormat("\"{0}\"", obj.Duration);
            else
                sb.Append("null");
		}

		public object Deserialize_Game_CreditsDismissed(JsonTextReader jr)
		{
			var res = new Game_CreditsDismissed();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
						case "Duration":
							jr.Read();
							res.Duration = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialStart(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialStart obj = (TutorialStage_TutorialStart)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialStart(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialStart();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_FirstTimeinGarage(System.Object o, StringBuilder sb)
        {
            TutorialStage_FirstTimeinGarage obj = (TutorialStage_FirstTimeinGarage)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_FirstTimeinGarage(JsonTextReader jr)
		{
			var res = new TutorialStage_FirstTimeinGarage();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_UserSelectedTeam(System.Object o, StringBuilder sb)
        {
            TutorialStage_UserSelectedTeam obj = (TutorialStage_UserSelectedTeam)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_UserSelectedTeam(JsonTextReader jr)
		{
			var res = new TutorialStage_UserSelectedTeam();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_ChallengeBarOpen(System.Object o, StringBuilder sb)
        {
            TutorialStage_ChallengeBarOpen obj = (TutorialStage_ChallengeBarOpen)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_ChallengeBarOpen(JsonTextReader jr)
		{
			var res = new TutorialStage_ChallengeBarOpen();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialCarSelected(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialCarSelected obj = (TutorialStage_TutorialCarSelected)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialCarSelected(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialCarSelected();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialTrackSelected(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialTrackSelected obj = (TutorialStage_TutorialTrackSelected)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialTrackSelected(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialTrackSelected();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialTrackLoaded(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialTrackLoaded obj = (TutorialStage_TutorialTrackLoaded)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialTrackLoaded(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialTrackLoaded();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialComplete(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialComplete obj = (TutorialStage_TutorialComplete)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialComplete(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialComplete();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_TutorialStage_TutorialSkipped(System.Object o, StringBuilder sb)
        {
            TutorialStage_TutorialSkipped obj = (TutorialStage_TutorialSkipped)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_TutorialStage_TutorialSkipped(JsonTextReader jr)
		{
			var res = new TutorialStage_TutorialSkipped();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_CareerResult_FirstTourFirstEventEnded(System.Object o, StringBuilder sb)
        {
            CareerResult_FirstTourFirstEventEnded obj = (CareerResult_FirstTourFirstEventEnded)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_CareerResult_FirstTourFirstEventEnded(JsonTextReader jr)
		{
			var res = new CareerResult_FirstTourFirstEventEnded();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_CareerResult_OneShopUpgrade(System.Object o, StringBuilder sb)
        {
            CareerResult_OneShopUpgrade obj = (CareerResult_OneShopUpgrade)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_CareerResult_OneShopUpgrade(JsonTextReader jr)
		{
			var res = new CareerResult_OneShopUpgrade();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}

        public void Serialize_CareerResult_TwoMonetisationItemsOwned(System.Object o, StringBuilder sb)
        {
            CareerResult_TwoMonetisationItemsOwned obj = (CareerResult_TwoMonetisationItemsOwned)o;

            sb.AppendFormat("{{\"Time\":{0}", obj.Time);
		}

		public object Deserialize_CareerResult_TwoMonetisationItemsOwned(JsonTextReader jr)
		{
			var res = new CareerResult_TwoMonetisationItemsOwned();
			while(jr.Read())
			{
				if(jr.TokenType == JsonToken.PropertyName)
				{
					switch((string)jr.Value)
					{
						case "Time":
							jr.Read();
							res.Time = (string)jr.Value;
							break;
					}
				}
				else if(jr.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			return res;
		}
	}
}
#endif
