// The namespace of the server's reply types, which ServerScrollController imports; none is used yet.
namespace GarvaRio.Responses
{
}
