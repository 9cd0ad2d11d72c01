// The project's shared delegate types.
namespace StaticCollection
{
	public delegate void EventSimple();
	public delegate void EventTower(UnitTower tower);
}
