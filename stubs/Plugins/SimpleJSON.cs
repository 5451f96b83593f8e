// Stand-in for the SimpleJSON plug-in (outside code): the one file that names it uses no type of it.
namespace SimpleJSON
{
}
