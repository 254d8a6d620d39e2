// The night variant of an item's lines: scene data puts it on the items of a night scene (SceneMainHall at night),
// whose code finds it by this type; the hand's grab reaches it as a MonolougeItem.
class MonolougeItemNight : MonolougeItem
{
}
