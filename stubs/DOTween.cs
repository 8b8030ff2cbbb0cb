// Stand-in for the DOTween library: UIManager imports its namespace and calls none of it.
namespace DG.Tweening { }
