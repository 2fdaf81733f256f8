/*
 * Registers hand-written JSON writers and readers for each analytics event type with a precompiled
 * serializer, and supplies the pair for AppStartEvent. For each type, the constructor gives the
 * base class two delegates: one casts the boxed object and writes it into a shared StringBuilder,
 * and one reads it back from a JsonTextReader. AppStartEventSerializer.Serialize emits the fields
 * in a fixed order, and Deserialize reads them back purely by position. The two methods must
 * therefore change together: adding, removing or reordering a field in one without the other
 * shifts every later value into the wrong property.
 */
using Lordatec;
using Lordatec.Serialization;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Generated
{
    /// <summary>
    /// Its only member is the constructor; all knowledge of event types comes from the RegisterType
    /// calls made there.
    /// </summary>
    public class GeneratedSerializer : PrecompiledJsonSerializer
    {
        /// <summary>
        /// Each RegisterType call pairs a writer that takes an object and a StringBuilder with a
        /// reader that takes a JsonTextReader. The writer casts the object to the registered type,
        /// so a non-null object of another type passed to that writer throws InvalidCastException.
        /// </summary>
        public GeneratedSerializer()
            : base()
        {
            // embedType is passed as false, so the registered writer produces only the bare object
            // or null, never the type-name key.
            RegisterType<AppStartEvent>(
                (obj, sb) => AppStartEventSerializer.Serialize((AppStartEvent)obj, sb, false),
                (reader) => AppStartEventSerializer.Deserialize(reader));
            RegisterType<AppStartEvent2>(
                (obj, sb) => AppStartEvent2Serializer.Serialize((AppStartEvent2)obj, sb, false),
                (reader) => AppStartEvent2Serializer.Deserialize(reader));
            RegisterType<AppQuitEvent>(
                (obj, sb) => AppQuitEventSerializer.Serialize((AppQuitEvent)obj, sb, false),
                (reader) => AppQuitEventSerializer.Deserialize(reader));
            RegisterType<AppPauseEvent>(
                (obj, sb) => AppPauseEventSerializer.Serialize((AppPauseEvent)obj, sb, false),
                (reader) => AppPauseEventSerializer.Deserialize(reader));
            RegisterType<EndOfRaceEvent1>(
                (obj, sb) => EndOfRaceEvent1Serializer.Serialize((EndOfRaceEvent1)obj, sb, false),
                (reader) => EndOfRaceEvent1Serializer.Deserialize(reader));
            RegisterType<EndOfRaceEvent2>(
                (obj, sb) => EndOfRaceEvent2Serializer.Serialize((EndOfRaceEvent2)obj, sb, false),
                (reader) => EndOfRaceEvent2Serializer.Deserialize(reader));
            RegisterType<EndOfRaceEvent3>(
                (obj, sb) => EndOfRaceEvent3Serializer.Serialize((EndOfRaceEvent3)obj, sb, false),
                (reader) => EndOfRaceEvent3Serializer.Deserialize(reader));
            RegisterType<EndOfRaceEvent4>(
                (obj, sb) => EndOfRaceEvent4Serializer.Serialize((EndOfRaceEvent4)obj, sb, false),
                (reader) => EndOfRaceEvent4Serializer.Deserialize(reader));
            RegisterType<EndOfChallengeSession>(
                (obj, sb) => EndOfChallengeSessionSerializer.Serialize((EndOfChallengeSession)obj, sb, false),
                (reader) => EndOfChallengeSessionSerializer.Deserialize(reader));
            RegisterType<StoreScreenOpened>(
                (obj, sb) => StoreScreenOpenedSerializer.Serialize((StoreScreenOpened)obj, sb, false),
                (reader) => StoreScreenOpenedSerializer.Deserialize(reader));
            RegisterType<StoreScreenClosed>(
                (obj, sb) => StoreScreenClosedSerializer.Serialize((StoreScreenClosed)obj, sb, false),
                (reader) => StoreScreenClosedSerializer.Deserialize(reader));
            RegisterType<MONE_Purchase_iAP>(
                (obj, sb) => MONE_Purchase_iAPSerializer.Serialize((MONE_Purchase_iAP)obj, sb, false),
                (reader) => MONE_Purchase_iAPSerializer.Deserialize(reader));
            RegisterType<SocialShareEvent>(
                (obj, sb) => SocialShareEventSerializer.Serialize((SocialShareEvent)obj, sb, false),
                (reader) => SocialShareEventSerializer.Deserialize(reader));
            RegisterType<ShareDialogDissmissed>(
                (obj, sb) => ShareDialogDissmissedSerializer.Serialize((ShareDialogDissmissed)obj, sb, false),
                (reader) => ShareDialogDissmissedSerializer.Deserialize(reader));
            RegisterType<HOST_Config>(
                (obj, sb) => HOST_ConfigSerializer.Serialize((HOST_Config)obj, sb, false),
                (reader) => HOST_ConfigSerializer.Deserialize(reader));
            RegisterType<HOST_GameCenterConnection>(
                (obj, sb) => HOST_GameCenterConnectionSerializer.Serialize((HOST_GameCenterConnection)obj, sb, false),
                (reader) => HOST_GameCenterConnectionSerializer.Deserialize(reader));
            RegisterType<App_AskedForReview>(
                (obj, sb) => App_AskedForReviewSerializer.Serialize((App_AskedForReview)obj, sb, false),
                (reader) => App_AskedForReviewSerializer.Deserialize(reader));
            RegisterType<App_Event>(
                (obj, sb) => App_EventSerializer.Serialize((App_Event)obj, sb, false),
                (reader) => App_EventSerializer.Deserialize(reader));
            RegisterType<GAME_Options>(
                (obj, sb) => GAME_OptionsSerializer.Serialize((GAME_Options)obj, sb, false),
                (reader) => GAME_OptionsSerializer.Deserialize(reader));
            RegisterType<GAME_CollectionNewUnlock>(
                (obj, sb) => GAME_CollectionNewUnlockSerializer.Serialize((GAME_CollectionNewUnlock)obj, sb, false),
                (reader) => GAME_CollectionNewUnlockSerializer.Deserialize(reader));
            RegisterType<Game_CollectionStats>(
                (obj, sb) => Game_CollectionStatsSerializer.Serialize((Game_CollectionStats)obj, sb, false),
                (reader) => Game_CollectionStatsSerializer.Deserialize(reader));
            RegisterType<GameCenterAccessed>(
                (obj, sb) => GameCenterAccessedSerializer.Serialize((GameCenterAccessed)obj, sb, false),
                (reader) => GameCenterAccessedSerializer.Deserialize(reader));
            RegisterType<Game_GotAnIdeaTapped>(
                (obj, sb) => Game_GotAnIdeaTappedSerializer.Serialize((Game_GotAnIdeaTapped)obj, sb, false),
                (reader) => Game_GotAnIdeaTappedSerializer.Deserialize(reader));
            RegisterType<Game_ReportAProblemTapped>(
                (obj, sb) => Game_ReportAProblemTappedSerializer.Serialize((Game_ReportAProblemTapped)obj, sb, false),
                (reader) => Game_ReportAProblemTappedSerializer.Deserialize(reader));
            RegisterType<Game_FacebookLogoutClicked>(
                (obj, sb) => Game_FacebookLogoutClickedSerializer.Serialize((Game_FacebookLogoutClicked)obj, sb, false),
                (reader) => Game_FacebookLogoutClickedSerializer.Deserialize(reader));
            RegisterType<Game_CreditsOpened>(
                (obj, sb) => Game_CreditsOpenedSerializer.Serialize((Game_CreditsOpened)obj, sb, false),
                (reader) => Game_CreditsOpenedSerializer.Deserialize(reader));
            RegisterType<Game_CreditsDismissed>(
                (obj, sb) => Game_CreditsDismissedSerializer.Serialize((Game_CreditsDismissed)obj, sb, false),
                (reader) => Game_CreditsDismissedSerializer.Deserialize(reader));
            RegisterType<TutorialStage_FirstTimeinGarage>(
                (obj, sb) => TutorialStage_FirstTimeinGarageSerializer.Serialize((TutorialStage_FirstTimeinGarage)obj, sb, false),
                (reader) => TutorialStage_FirstTimeinGarageSerializer.Deserialize(reader));
            RegisterType<TutorialStage_UserSelectedTeam>(
                (obj, sb) => TutorialStage_UserSelectedTeamSerializer.Serialize((TutorialStage_UserSelectedTeam)obj, sb, false),
                (reader) => TutorialStage_UserSelectedTeamSerializer.Deserialize(reader));
            RegisterType<TutorialStage_ChallengeBarOpen>(
                (obj, sb) => TutorialStage_ChallengeBarOpenSerializer.Serialize((TutorialStage_ChallengeBarOpen)obj, sb, false),
                (reader) => TutorialStage_ChallengeBarOpenSerializer.Deserialize(reader));
            RegisterType<TutorialStage_TutorialTrackSelected>(
                (obj, sb) => TutorialStage_TutorialTrackSelectedSerializer.Serialize((TutorialStage_TutorialTrackSelected)obj, sb, false),
                (reader) => TutorialStage_TutorialTrackSelectedSerializer.Deserialize(reader));
            RegisterType<TutorialStage_TutorialTrackLoaded>(
                (obj, sb) => TutorialStage_TutorialTrackLoadedSerializer.Serialize((TutorialStage_TutorialTrackLoaded)obj, sb, false),
                (reader) => TutorialStage_TutorialTrackLoadedSerializer.Deserialize(reader));
            RegisterType<TutorialStage_TutorialComplete>(
                (obj, sb) => TutorialStage_TutorialCompleteSerializer.Serialize((TutorialStage_TutorialComplete)obj, sb, false),
                (reader) => TutorialStage_TutorialCompleteSerializer.Deserialize(reader));
            RegisterType<TutorialStage_TutorialSkipped>(
                (obj, sb) => TutorialStage_TutorialSkippedSerializer.Serialize((TutorialStage_TutorialSkipped)obj, sb, false),
                (reader) => TutorialStage_TutorialSkippedSerializer.Deserialize(reader));
        }
    }

    /// <summary>
    /// Writer and reader for AppStartEvent. Both methods handle the nine fields OS, IsHospitable,
    /// SupportsCharity, UnityUser, SubID, Locale, TimeZone, EnterSH and Timestamp in that same
    /// order.
    /// </summary>
    public static class AppStartEventSerializer
    {
        /// <summary>
        /// Appends to sb and returns nothing, so the caller owns the buffer and whatever text
        /// surrounds this object, such as enclosing braces or commas between entries.
        /// </summary>
        public static void Serialize(AppStartEvent x, StringBuilder sb, bool embedType)
        {
            // The key is written before the null check, so a null event with embedType true still
            // yields "AppStartEvent":null.
            if (embedType) sb.Append("\"AppStartEvent\":");
            if (x == null)
            {
                sb.Append("null");
                return;
            }

            // Each property is written as its quoted name, a space-colon-space, then the value,
            // with a bare comma between properties and none after the last. For example, with OS
            // set to "A" and every other field null, the output starts {"OS" : "A","IsHospitable"
            // : null, and ends "Timestamp" : null}.
            sb.Append("{");
            sb.Append("\"OS\" : ");
            // A non-null value goes through AppendFormat with "{0}" inside quotes, so whatever its
            // type it becomes a quoted string of its ToString text. A null field becomes the bare
            // literal null rather than an empty string.
            if (x.OS != null) sb.AppendFormat("\"{0}\"", x.OS); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"IsHospitable\" : ");
            if (x.IsHospitable != null) sb.AppendFormat("\"{0}\"", x.IsHospitable); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"SupportsCharity\" : ");
            if (x.SupportsCharity != null) sb.AppendFormat("\"{0}\"", x.SupportsCharity); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"UnityUser\" : ");
            if (x.UnityUser != null) sb.AppendFormat("\"{0}\"", x.UnityUser); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"SubID\" : ");
            if (x.SubID != null) sb.AppendFormat("\"{0}\"", x.SubID); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"Locale\" : ");
            if (x.Locale != null) sb.AppendFormat("\"{0}\"", x.Locale); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"TimeZone\" : ");
            if (x.TimeZone != null) sb.AppendFormat("\"{0}\"", x.TimeZone); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"EnterSH\" : ");
            if (x.EnterSH != null) sb.AppendFormat("\"{0}\"", x.EnterSH); else sb.Append("null");
            sb.Append(",");
            sb.Append("\"Timestamp\" : ");
            if (x.Timestamp != null) sb.AppendFormat("\"{0}\"", x.Timestamp); else sb.Append("null");
            sb.Append("}");
        }

        /// <summary>
        /// Reads one AppStartEvent from the reader's current position, ignoring property names and
        /// relying on the field order written by Serialize. It returns null when the value at that
        /// position is a JSON null.
        /// </summary>
        public static AppStartEvent Deserialize(JsonTextReader reader)
        {
            // A reader that has not yet been advanced reports JsonToken.None, so one Read moves it
            // to the first token. A reader already positioned by a caller is left where it is.
            if (reader.TokenType == JsonToken.None) reader.Read();
            // For a null value, returns at once and leaves the reader on the Null token without
            // reading further.
            if (reader.TokenType == JsonToken.Null) return null;

            // From here the reader is expected to be on StartObject. Each field then takes two
            // Reads: the first lands on its property name and the second on its value.
            var result = new AppStartEvent();
            // OS
            reader.Read();
            // This second Read lands on the value. The property name read just before is never
            // checked, so a payload with its fields in another order fills the properties with the
            // wrong values.
            reader.Read();
            // A JSON null leaves Value null, which restores a null field. Any other token's value
            // is converted with ToString, so a quoted string round-trips unchanged while a number
            // or boolean arrives as its .NET text form, for example True.
            result.OS = reader.Value == null ? null : reader.Value.ToString();
            // IsHospitable
            reader.Read();
            reader.Read();
            result.IsHospitable = reader.Value == null ? null : reader.Value.ToString();
            // SupportsCharity
            reader.Read();
            reader.Read();
            result.SupportsCharity = reader.Value == null ? null : reader.Value.ToString();
            // UnityUser
            reader.Read();
            reader.Read();
            result.UnityUser = reader.Value == null ? null : reader.Value.ToString();
            // SubID
            reader.Read();
            reader.Read();
            result.SubID = reader.Value == null ? null : reader.Value.ToString();
            // Locale
            reader.Read();
            reader.Read();
            result.Locale = reader.Value == null ? null : reader.Value.ToString();
            // TimeZone
            reader.Read();
            reader.Read();
            result.TimeZone = reader.Value == null ? null : reader.Value.ToString();
            // EnterSH
            reader.Read();
            reader.Read();
            result.EnterSH = reader.Value == null ? null : reader.Value.ToString();
            // Timestamp
            reader.Read();
            reader.Read();
            result.Timestamp = reader.Value == null ? null : reader.Value.ToString();
            // Moves onto the EndObject token, so the whole object is consumed and the caller's
            // next Read continues with whatever follows it.
            reader.Read(); // EndObject
            return result;
        }
    }
}
