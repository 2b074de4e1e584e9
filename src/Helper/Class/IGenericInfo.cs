namespace TorleLin.Helper.Class
{
    /// <summary>
    /// Marks an object that carries generic information.
    /// </summary>
    public interface IGenericInfo
    {
    }
}
