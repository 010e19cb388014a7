// Stand-in for Prime31's utilities: logObject writes a list's items to the log.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public class Utils
    {
        public static void logObject(object obj)
        {
            IEnumerable items = obj as IEnumerable;
            if (items == null || obj is string)
            {
                Debug.Log(obj);
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (object item in items)
            {
                text.AppendLine(item == null ? "null" : item.ToString());
            }
            Debug.Log(text.ToString());
        }
    }
}
