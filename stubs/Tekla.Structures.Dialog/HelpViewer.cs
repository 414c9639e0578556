// Stand-in for Tekla Structures' API (Tekla.Structures.Dialog), written for this project: Tekla Structures is a CAD host that is not rebuilt.
namespace Tekla.Structures.Dialog
{
    /// <summary>
    /// Opens Tekla Structures' help. The stand-in has no help viewer: it keeps the topic asked for.
    /// </summary>
    public static class HelpViewer
    {
        /// <summary>
        /// The topic of the last help request (stand-in only).
        /// </summary>
        public static string LastTopic { get; private set; }

        /// <summary>
        /// Shows the help topic.
        /// </summary>
        /// <param name="topic">The help topic or URL</param>
        public static void DisplayHelpTopic(string topic)
        {
            LastTopic = topic;
        }
    }
}
