using System.Collections.Generic;

namespace Tyrant.Data
{
    /// <summary>
    /// One step of a guide: it becomes current when its requirements hold, shows its messages,
    /// arrows and highlights, and with MessageConfirmRequired waits for the message to be confirmed.
    /// </summary>
    public class TutorialStep
    {
        public int ID { get; set; }
        public List<MissionSpeechLine> Messages { get; set; }
        public bool MessageConfirmRequired { get; set; }
        public List<TutorialFlaqReq> Requirements { get; set; }
        public List<TutorialArrow> Arrows { get; set; }
        public List<TutorialHighlight> Highlights { get; set; }
    }
}
