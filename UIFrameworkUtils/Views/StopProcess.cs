/*
 * Declares a handler type that receives only a sender object and returns nothing.
 */
namespace UIFrameworkUtils.Views
{
    public delegate void StopProcess(object sender);
}
