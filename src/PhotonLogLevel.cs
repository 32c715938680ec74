/// <summary>
/// Logging verbosity, from errors only up to full output.
/// </summary>
public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2
}
