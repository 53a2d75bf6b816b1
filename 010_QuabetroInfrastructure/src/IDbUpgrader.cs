namespace Quabetro.Infrastructure
{
    public interface IDbUpgrader
    {
        void Upgrade();
    }
}
