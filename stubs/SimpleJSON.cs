// Stand-in for the SimpleJSON library: ServerCallbacks imports its namespace and calls nothing in it.
namespace SimpleJSON
{
}
