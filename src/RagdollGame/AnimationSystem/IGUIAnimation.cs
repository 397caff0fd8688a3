namespace RagdollGame.AnimationSystem
{
    /// <summary>
    /// A GUI animation driven from an Update function.
    /// </summary>
    public interface IGUIAnimation
    {
        void Animate(float deltaT);
        bool IsRunning();
        void Init();
    }
}
