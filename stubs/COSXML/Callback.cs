// Stand-in for the Tencent Cloud COS SDK: it holds only what this project calls.
namespace COSXML.Callback
{
    /// <summary>
    /// Bytes transferred so far, of the total.
    /// </summary>
    public delegate void OnProgressCallback(long completed, long total);
}
