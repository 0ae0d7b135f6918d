// Declares the namespace, which files of src/ import (nothing of it is used yet).
namespace TaldaTor.Shared.Events { }
