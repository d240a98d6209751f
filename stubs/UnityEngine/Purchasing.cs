// Stand-in for Unity IAP (UnityEngine.Purchasing): VideoAd names the namespace and uses none of it.
namespace UnityEngine.Purchasing
{
}
