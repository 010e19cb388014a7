/*
 * Stores experiment variables from a response's "variables" field as strings keyed by name,
 * replacing the whole set each time, and returns them with caller-supplied defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;
using UnityEngine.UI;
using Tyrant.Data;

public class ExperimentManager : GameManager
{
    private Dictionary<string, string> variables;

    public ExperimentManager()
    {
        variables = new Dictionary<string, string>();
    }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(JSONObject response)
    {
        if (response.HasField("variables"))
        {
            // Clearing first means variables the server no longer sends disappear.
            variables.Clear();

            JSONObject vars = response.GetField("variables");
            foreach (JSONObject jsVar in vars.list)
            {
                variables.Add(jsVar.Key, "" + jsVar.ToString());
                Debug.Log("Experiment variable: " + jsVar.Key + "=" + jsVar.ToString());
            }
        }
    }

    public string getVariableString(string key, string def = null)
    {
        if (variables.ContainsKey(key))
        {
            return variables[key];
        }
        return def;
    }

    public int getVariableInt(string key, int def = 0)
    {
        string strValue = getVariableString(key, null);
        int result = def;
        if (!string.IsNullOrEmpty(strValue))
        {
            // int.TryParse sets result to 0 when parsing fails, so a non-numeric value such as
            // "abc" with def 5 returns 0. Only a missing or empty value returns def.
            int.TryParse(strValue, out result);
        }
        return result;
    }
}
