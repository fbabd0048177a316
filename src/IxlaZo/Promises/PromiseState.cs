/*
 * Lifecycle of a promise; Pending, value 0, is the default.
 */
namespace IxlaZo.Promises
{    
    public enum PromiseState
    {
        Pending,
        
        Rejected,
        
        Resolved
    }
}
