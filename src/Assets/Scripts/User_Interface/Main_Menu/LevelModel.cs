/*
 * Holds a level's name and identifier as plain settable properties.
 */
namespace Assets.Scripts.User_Interface.Main_Menu
{
	public class LevelModel
	{
		public string Name { get; set; }
		public string ID { get; set; }

		public LevelModel ()
		{
		}
	}
}
