// Stand-in for InControl (InControl): the set that creates a player's actions.
namespace InControl
{
    public abstract class PlayerActionSet
    {
        public PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name);
        }

        // InControl's order: negative X, positive X, negative Y, positive Y.
        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            return new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
        }
    }
}
