namespace UnityEngine { public class Probe {} }
