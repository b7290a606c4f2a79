namespace App.Resources
{
}
