/// <summary>
/// What has been collected in the current level.
/// </summary>
public class GameStats
{
	public int pigeons;
	public int goldenpigeons;
	public int powerups;
	public int oilcans;
}
