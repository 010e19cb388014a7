using System.Collections.Generic;
using DorvaDex;

/// <summary>
/// A text named by its key in the string table, the static data "strings": one "KEY=Text" line per
/// text. A key the table does not hold reads as the key itself.
/// </summary>
public class LocalizedString
{
    private static Dictionary<string, string> _table;

    private readonly string _key;

    public LocalizedString(string key)
    {
        _key = key;
    }

    public string Localize()
    {
        string text;
        return Table.TryGetValue(_key, out text) ? text : _key;
    }

    private static Dictionary<string, string> Table
    {
        get
        {
            if (_table == null)
            {
                _table = new Dictionary<string, string>();
                string data = AbstractManagers.Data.GetOptionalData("strings");
                if (data != null)
                {
                    foreach (string line in data.Split('\n'))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                        {
                            _table[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                        }
                    }
                }
            }
            return _table;
        }
    }
}
