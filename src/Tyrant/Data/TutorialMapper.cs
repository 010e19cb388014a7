using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

namespace Tyrant.Data
{
    /// <summary>
    /// Reads the speech lines of a tutorial step.
    /// </summary>
    public class TutorialMapper
    {
        /// <summary>
        /// One line per direct child element with the given name. The attributes carry the
        /// MissionSpeechLine fields under the names and defaults of its JSON form (commander,
        /// text, move_camera = -1, play_music, play_animation = -1, wait, navigate, skill, enemy).
        /// </summary>
        public static List<MissionSpeechLine> getSpeechLines(XmlElement node, string name)
        {
            List<MissionSpeechLine> lines = new List<MissionSpeechLine>();
            foreach (XmlNode lineNode in node.SelectAllNodes(name))
            {
                MissionSpeechLine line = new MissionSpeechLine();
                line.CommanderID = lineNode.OwnAttributeToString("commander") ?? string.Empty;
                line.Speech = lineNode.OwnAttributeToString("text") ?? string.Empty;
                line.CameraPosition = lineNode.OwnAttributeToInt("move_camera", -1);
                line.PlayMusic = lineNode.OwnAttributeToInt("play_music");
                line.PlayAnimation = lineNode.OwnAttributeToInt("play_animation", -1);
                line.Wait = lineNode.OwnAttributeToInt("wait");
                line.Navigate = lineNode.OwnAttributeToInt("navigate");
                line.Skill = lineNode.OwnAttributeToString("skill") ?? string.Empty;
                line.isEnemy = lineNode.OwnAttributeToInt("enemy") > 0;
                lines.Add(line);
            }
            return lines;
        }
    }
}
