public class bonuses {
	/// <summary>
	/// Landed crates in the current streak; Crate counts them and Floor and Aim reset it.
	/// </summary>
	public static float CRATESINAROW;
}
