/// <summary>
/// Empty abstract base for appender settings such as FileAppender.
/// </summary>
public abstract class LogAppender
{
  protected LogAppender()
  {
  }
}
