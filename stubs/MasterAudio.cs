// Replacement for the MasterAudio store asset, which no registry serves: its two volumes, stored.
public class MasterAudio {
	public static float PlaylistMasterVolume;
	public static float MasterVolumeLevel;
}
