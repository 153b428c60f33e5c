using System.Data;

namespace DBMapper
{
    // a facade that writes its objects within the caller's transaction
    public abstract class BaseFacadeWC<T>
    {
        public abstract void Save(IDbConnection conn, IDbTransaction tran, T item);
        public abstract void Delete(IDbConnection conn, IDbTransaction tran, T item);
    }
}
