public enum GameState
{
    Initializing,
    Building,
    GamersTurn,
    Busy,
    Processing,
    GameOver,
    Menu
}
