/// <summary>
/// A single static flag shared by the whole program, false until set.
/// </summary>
public class RotationCheckbox {
	public static bool onCheckbox;
}
