namespace DorveZa
{
	/// <summary>
	/// Test の概要の説明です。
	/// </summary>
	public class Test
	{
		public Test()
		{
		}
	}
}
