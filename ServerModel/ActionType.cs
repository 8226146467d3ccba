/*
 * Lists the kinds of action the server can record, each tagged with a Description attribute that
 * holds readable text for it. The values cover user changes, authentication results and
 * configuration changes.
 */
using System.Data.SQLite;
using System.ComponentModel;


namespace ServerModel
{
    public enum ActionType
    {
        /// <summary>
        /// UNKNOWN is pinned to -1, so the members after it are numbered implicitly from 0.
        /// CREATED_USER is 0, UPDATED_USER is 1, and so on. Inserting a member in the middle shifts
        /// every later value.
        /// </summary>
        [Description("UNKNOWN")]
        UNKNOWN = -1,
        [Description("Inserted a user")]
        CREATED_USER,
        [Description("Updated a user")]
        UPDATED_USER,
        [Description("Deleted a user")]
        DELETED_USER,
        [Description("Was authenticated")]
        AUTHENTICATED,
        [Description("Failed to get auth")]
        FAILED_TO_AUTH,
        [Description("Changed a user role")]
        CHANGED_ROLE,
        [Description("Changed a user password")]
        CHANGED_PASSWORD,
        [Description("Changed server hostname configuration")]
        CHANGED_SERVER_HOSTNAME,
        [Description("Changed server SSL configuration")]
        CHANGED_SERVER_SSL,
        [Description("Changed server certificate configuration")]
        CHANGED_CERTIFICATE_CONFIGURATIONS,
        [Description("Changed server and client configuration")]
        CHANGED_CONFIGURATIONS,
        [Description("Changed session duration")]
        CHANGED_SESSION_DURATION,
        [Description("Changed max number of attempts to reach good quality")]
        CHANGED_MAX_NUMBER_ATTEMPTS,
        [Description("Changed mandatory fingers configuration")]
        CHANGED_MANDATORY_FINGERS,
        [Description("Changed configuration to log failed auth attempts")]
        CHANGED_LOG_FAILED_AUTH
    }

}
