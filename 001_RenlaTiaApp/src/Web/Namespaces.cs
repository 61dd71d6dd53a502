// Namespaces that the pages import and that hold nothing of their own.
namespace Common { }
namespace RenlaTia.BLL { }
namespace RenlaTia.Framework { }
namespace RenlaTia.Function { }
