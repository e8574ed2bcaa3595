namespace GolemRumble
{
    /// <summary>
    /// Numbers shared across the game: the sides a projectile can belong to and the tile types
    /// the map loader treats specially.
    /// </summary>
    class GameManager
    {
        // Owner of a projectile; the same number as Player.playerSel.
        public enum sides
        {
            Player1 = 1,
            Player2 = 2
        }

        // Floor is the type every tile starts with; Platform, the power-up spot, is kept on
        // layer 2 only.
        public enum tileTypes
        {
            Floor = 0,
            Platform = 4
        }
    }
}
