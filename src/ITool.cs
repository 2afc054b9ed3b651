namespace AssemblyCSharp
{
	/// <summary>
	/// A weapon that is used rather than fired (Magnet, Puncher, Propeller); Lufa removes it once
	/// its turn ends.
	/// </summary>
	public interface ITool
	{
		void DestroyTool();
	}
}
