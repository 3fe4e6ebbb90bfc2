// Stand-ins for namespaces the scripts name only in using lines; nothing in them is used.
namespace GameJolt.APIFramework { }
namespace ZalnoZa.Utils { }
namespace ZalnoZa.Serialisation { }
