/// <summary>
/// Log levels of LoggingManager: Critical goes out as an error, Important as a warning.
/// </summary>
public enum TVerbosity
{
    Critical,
    Important
}
