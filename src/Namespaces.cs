// Namespaces that the scripts name in their using directives and that hold nothing of their own.
namespace Assets.Scripts.Common { }
namespace Assets.Scripts.Manager { }
