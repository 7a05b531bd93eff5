#include "ecat_def.h"

void MainInit(void)
{
}
