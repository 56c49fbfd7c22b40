namespace common.Handle
{
}
