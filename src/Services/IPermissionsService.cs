namespace MineTra.Services
{
    /// <summary>
    /// The older permission service; its callers take it but call none of its members.
    /// </summary>
    public interface IPermissionsService
    {
    }
}
