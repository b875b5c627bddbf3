// GameData, GameManager, SaveLoadManager and TempData still say "using DefaultNamespace;": the namespace only has to exist.
namespace DefaultNamespace
{
}
