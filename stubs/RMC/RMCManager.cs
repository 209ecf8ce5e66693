// Stand-in for RMCManager (the RMC collaboration plug-in, not available here): the device is not
// taking part; every call answers 0 and leaves no message.
public class RMCManager {
	static readonly RMCManager instance = new RMCManager();

	public static RMCManager getInstance() {
		return instance;
	}

	public void init() {}

	public int rmc_app_regist(string urlScheme) {
		return 0;
	}

	public int rmc_app_init(string serverUrl, string appId, string version, string urlScheme) {
		return 0;
	}

	public int rmc_app_score(string serverUrl, string appId, string score) {
		return 0;
	}

	public string rmc_get_message() {
		return string.Empty;
	}
}
