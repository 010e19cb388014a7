using System.Collections.Generic;

namespace Tyrant.Data
{
    /// <summary>
    /// A tutorial guide: it starts when all its trigger flags hold and then runs its steps in order.
    /// </summary>
    public class Guide : XmlObject
    {
        public string Name { get; set; }
        public List<TutorialFlaqReq> Triggers { get; set; }
        public List<TutorialStep> Steps { get; set; }
    }
}
