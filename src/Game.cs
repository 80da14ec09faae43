public static class Game {

	// whether the player has control
	public static bool control;

}
