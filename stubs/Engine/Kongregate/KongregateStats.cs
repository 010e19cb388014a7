// Stand-in for the Kongregate SDK's statistics (KongregateAPI.Stats): there is no service, so a submitted
// statistic goes nowhere.
public class KongregateStats
{
    public void Submit(string statName, int statValue)
    {
    }
}
