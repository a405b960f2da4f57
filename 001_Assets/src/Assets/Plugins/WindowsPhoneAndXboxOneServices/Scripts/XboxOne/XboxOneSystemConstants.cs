/// <summary>
/// Named command code constants, numbered in order from 200 to 204.
/// </summary>
public class XboxOneSystemConstants
{
    public const uint BackCommand = 200;
    public const uint MenuCommand = 201;
    public const uint PauseCommand = 202;
    public const uint PlayCommand = 203;
    public const uint ViewCommand = 204;
}
