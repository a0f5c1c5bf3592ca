// Namespaces that some files name in a using line but that hold nothing the program uses.
namespace KwlInbetriebnahme.Datenbankstrukturen { }
namespace KwlInbetriebnahme.KWL { }
namespace KwlInbetriebnahme.KWLTelegramm { }
namespace KwlInbetriebnahme.ViewModels { }
