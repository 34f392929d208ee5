// Stand-in for DOTween: the game only names its namespace, so the namespace is all there is.
namespace DG.Tweening { }
