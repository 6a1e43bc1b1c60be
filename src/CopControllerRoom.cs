// Which part of the cop control room a trigger stands for; SecretPassageDirector.DoCopsControllerRoom shows its node.
public enum CopControllerRoom
{
    Monitor
}
