namespace StateMachines
{
}
