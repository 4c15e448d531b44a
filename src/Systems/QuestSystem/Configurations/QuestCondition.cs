/*
 * Holds one quest requirement: the action kind, the object IDs it applies to and free-form string
 * data. The two lookups return an empty string when their key is absent, and AdditionalData must
 * be non-null before either is called.
 */
using System.Collections.Generic;

namespace Systems.QuestSystem.Configurations
{
    public class QuestCondition
    {
        public ActionType QuestAction;
        public List<int> ObjectIDs;
        public Dictionary<string, string> AdditionalData;
        public virtual string GetProgress()
        {
            string output = string.Empty;
            if (AdditionalData.ContainsKey("progress"))
            {
                output = AdditionalData["progress"];
            }
            return output;
        }

        public virtual string GetSpriteName()
        {
            string output = string.Empty;
            if(AdditionalData.ContainsKey("SpriteName"))
            {
                output = AdditionalData["SpriteName"];
            }
            return output;
        }
    }
}
