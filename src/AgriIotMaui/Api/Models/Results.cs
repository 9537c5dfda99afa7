/*
 * Reply envelopes: every reply carries Status and Msg, and the generic subclasses add a Result
 * holding one entity, a list, or one page of a list with its Total.
 */
namespace AgriIotMaui.Api.Models
{
    /// <summary>Status: 0 ok, -2 sign-in expired, 1 invalid parameters, -10 network error.</summary>
    public class Result
    {
        public int Status { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>
    /// Has the same fields but does not derive from Result, so SendAsync cannot return it.
    /// </summary>
    public class ResultType
    {
        public int Status { get; set; }
        public string Msg { get; set; }
    }

    public class EntityResult<T> : Result
    {
        public T Result { get; set; }
    }

    public class ArrayResult<T> : Result
    {
        public List<T> Result { get; set; }
    }

    public class PageResult<T> : Result
    {
        public List<T> Result { get; set; }
        public int Total { get; set; }
    }
}
